using System;
using System.Collections;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace zaltanix.coreserver.downloader
{
    /// <summary>
    /// Downloads text with an HTTP GET; each download runs as its own coroutine once the engine is
    /// started. A failed try (no connection, a timeout or an HTTP error) is tried again, up to
    /// `retries` more times; then onFail gets the last HTTP status code, or 0 when no server
    /// answered.
    /// </summary>
    public class GenericDownloader : MonoBehaviour, IGenericDownloader
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private bool _running;

        private void Start()
        {
            InitEngine();
        }

        public void InitEngine()
        {
            _running = true;
        }

        /// <summary>
        /// Stops the downloads under way; their callbacks are not called.
        /// </summary>
        public void StopEngine()
        {
            _running = false;
            StopAllCoroutines();
        }

        /// <summary>
        /// `seconds` is the time limit of each try.
        /// </summary>
        public void DownloadText(string url, int retries, float seconds, Action<string> onOk, Action<int> onFail)
        {
            if (!_running)
            {
                Debug.LogError("#downloader# not started: " + url);
                onFail(0);
                return;
            }
            StartCoroutine(Download(url, retries, seconds, onOk, onFail));
        }

        private IEnumerator Download(string url, int retries, float seconds, Action<string> onOk, Action<int> onFail)
        {
            int status = 0;
            for (int tries = 0; tries <= retries; tries++)
            {
                Task<HttpResponseMessage> get = Get(url, TimeSpan.FromSeconds(seconds));
                yield return new WaitUntil(() => get.IsCompleted);
                if (get.Status != TaskStatus.RanToCompletion)
                {
                    status = 0;
                    continue;
                }
                using (HttpResponseMessage response = get.Result)
                {
                    status = (int)response.StatusCode;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        onOk(response.Content.ReadAsStringAsync().Result);
                        yield break;
                    }
                }
            }
            Debug.LogWarning("#downloader# " + url + " failed: " + status);
            onFail(status);
        }

        private static async Task<HttpResponseMessage> Get(string url, TimeSpan timeout)
        {
            using (var cancel = new CancellationTokenSource(timeout))
            {
                return await Client.GetAsync(url, cancel.Token).ConfigureAwait(false);
            }
        }
    }
}
