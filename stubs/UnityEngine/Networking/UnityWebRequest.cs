// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest, an HTTP request (or a
// file:// read) made on a worker thread. Its result is handed to the player loop's thread, which
// fills in the response, gives the bytes to the download handler and completes the operation, so
// `yield return request.SendWebRequest()` resumes on a later frame as in Unity.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private readonly byte[] m_Body;
        private readonly string m_ContentType;
        private UnityWebRequestAsyncOperation m_Operation;

        private UnityWebRequest(string url, string method, DownloadHandler downloadHandler, byte[] body, string contentType)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            m_Body = body;
            m_ContentType = contentType;
        }

        public string url { get; private set; }

        public string method { get; private set; }

        public DownloadHandler downloadHandler { get; private set; }

        public bool isDone { get; private set; }

        /// <summary>No response came (or the file is missing).</summary>
        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public string error { get; private set; }

        /// <summary>The HTTP status; 200 for a file read; -1 before a response.</summary>
        public long responseCode { get; private set; } = -1;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null, null);
        }

        /// <summary>Sends postData URL-encoded as a form body.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? "").Replace("%20", "+"));
            return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), body, "application/x-www-form-urlencoded");
        }

        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return GetAssetBundle(uri, 0u);
        }

        /// <summary>A crc other than 0 must match the downloaded bundle's.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, crc), null, null);
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return GetAssetBundle(uri, crc);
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
            m_Operation = new UnityWebRequestAsyncOperation(this);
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
            public long Code = -1;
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
            result.Code = 200;
        }

        private void RequestHttp(Result result)
        {
            var request = (HttpWebRequest)WebRequest.Create(WebHosts.Resolve(url));
            request.Method = method;
            request.Timeout = System.Threading.Timeout.Infinite;
            if (m_Body != null)
            {
                request.ContentType = m_ContentType;
                request.ContentLength = m_Body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(m_Body, 0, m_Body.Length);
                }
            }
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
                result.Code = (int)response.StatusCode;
                response.GetResponseStream()?.CopyTo(buffer);
                result.Body = buffer.ToArray();
            }
        }

        /// <summary>On the player loop's thread: the response is filled in and the operation completes.</summary>
        private void Finish(Result result)
        {
            responseCode = result.Code;
            isNetworkError = result.Body == null;
            error = result.Error;
            if (result.Body != null)
            {
                string handlerError = downloadHandler?.Receive(result.Body);
                if (handlerError != null)
                {
                    error = handlerError;
                }
            }
            isDone = true;
            m_Operation.Complete();
        }
    }
}
