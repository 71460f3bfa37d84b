/*
 * Downloader lifecycle plus text download with retries and seconds, reporting text or an int
 * failure.
 */
using System;

namespace zaltanix.coreserver.downloader
{
    public interface IGenericDownloader
    {
        void InitEngine();
        void StopEngine();
        void DownloadText(string url, int retries, float seconds, Action<string> onOk, Action<int> onFail);
    }
}
