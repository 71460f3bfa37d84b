// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest, an HTTP request (or a
// file:// read) made on a worker thread. Its result is handed to the player loop's thread, which
// fills in the response, gives the bytes to the download handler and completes the operation, so
// `yield return request.SendWebRequest()` resumes on a later frame as in Unity.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private UnityWebRequestAsyncOperation m_Operation;

        private UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
        }

        public string url { get; private set; }

        public string method { get; private set; }

        public DownloadHandler downloadHandler { get; private set; }

        public string error { get; private set; }

        /// <summary>A crc other than 0 must match the downloaded bundle's.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, crc));
        }

        /// <summary>Nothing is cached here, so the hash (the cached version) is not used.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            return GetAssetBundle(uri, crc);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be changed");
            }
            m_Operation = new UnityWebRequestAsyncOperation();
            var result = new Result();
            Task.Run(() => Perform(result)).ContinueWith(_ => MainThread.Post(() => Finish(result)));
            return m_Operation;
        }

        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        private sealed class Result
        {
            public byte[] Body;
            public string Error;
        }

        private void Perform(Result result)
        {
            try
            {
                if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    ReadFile(result);
                }
                else
                {
                    RequestHttp(result);
                }
            }
            catch (Exception e)
            {
                result.Error = e.Message;
            }
        }

        private void ReadFile(Result result)
        {
            string path = Uri.UnescapeDataString(url.Substring("file:".Length)).TrimStart('/');
            path = Path.DirectorySeparatorChar == '/' ? "/" + path : path;
            if (!File.Exists(path))
            {
                result.Error = "Cannot connect to destination host";
                return;
            }
            result.Body = File.ReadAllBytes(path);
        }

        private void RequestHttp(Result result)
        {
            var request = (HttpWebRequest)WebRequest.Create(WebHosts.Resolve(url));
            request.Method = method;
            request.Timeout = System.Threading.Timeout.Infinite;
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse errorResponse)
            {
                response = errorResponse;
                result.Error = "HTTP/1.1 " + (int)errorResponse.StatusCode + " " + errorResponse.StatusDescription;
            }
            catch (WebException e)
            {
                result.Error = e.Status == WebExceptionStatus.NameResolutionFailure ? "Cannot resolve destination host"
                    : e.Status == WebExceptionStatus.ConnectFailure ? "Cannot connect to destination host"
                    : e.Message;
                return;
            }
            using (response)
            using (var buffer = new MemoryStream())
            {
                response.GetResponseStream()?.CopyTo(buffer);
                result.Body = buffer.ToArray();
            }
        }

        /// <summary>On the player loop's thread: the response is filled in and the operation completes.</summary>
        private void Finish(Result result)
        {
            error = result.Error;
            if (result.Body != null)
            {
                string handlerError = downloadHandler?.Receive(result.Body);
                if (handlerError != null)
                {
                    error = handlerError;
                }
            }
            m_Operation.Complete();
        }
    }
}
