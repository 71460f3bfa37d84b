// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest, an HTTP request (or a
// file:// read) made on a worker thread. Its result is handed to the player loop's thread, which
// fills in the response, gives the bytes to the download handler and completes the operation, so
// `yield return request.SendWebRequest()` resumes on a later frame as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>();
        private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        private UnityWebRequestAsyncOperation m_Operation;
        private volatile bool m_Aborted;

        public UnityWebRequest() : this(null, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        /// <summary>Seconds before the request gives up; 0 waits as long as it takes.</summary>
        public int timeout { get; set; }

        public bool isDone { get; private set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public string error { get; private set; }

        public long responseCode { get; private set; } = -1;

        public float downloadProgress { get; private set; }

        public ulong downloadedBytes { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        /// <summary>Sends postData URL-encoded as a form body.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? "").Replace("%20", "+"));
            var upload = new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return GetAssetBundle(uri, 0u);
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return GetAssetBundle(uri, crc);
        }

        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            return GetAssetBundle(uri, crc);
        }

        public void SetRequestHeader(string name, string value)
        {
            m_RequestHeaders[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            return m_RequestHeaders.TryGetValue(name, out string value) ? value : null;
        }

        public string GetResponseHeader(string name)
        {
            foreach (KeyValuePair<string, string> pair in m_ResponseHeaders)
            {
                if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value;
                }
            }
            return null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return new Dictionary<string, string>(m_ResponseHeaders);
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

        public void Abort()
        {
            m_Aborted = true;
        }

        public void Dispose()
        {
        }

        private sealed class Result
        {
            public long Code = -1;
            public byte[] Body;
            public string Error;
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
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
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = timeout > 0 ? timeout * 1000 : System.Threading.Timeout.Infinite;
            foreach (KeyValuePair<string, string> header in m_RequestHeaders)
            {
                switch (header.Key.ToLowerInvariant())
                {
                    case "content-type": request.ContentType = header.Value; break;
                    case "user-agent": request.UserAgent = header.Value; break;
                    case "accept": request.Accept = header.Value; break;
                    default: request.Headers[header.Key] = header.Value; break;
                }
            }
            byte[] body = uploadHandler?.data;
            if (body != null)
            {
                if (request.ContentType == null)
                {
                    request.ContentType = uploadHandler.contentType;
                }
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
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
                    : e.Status == WebExceptionStatus.Timeout ? "Request timeout"
                    : e.Message;
                return;
            }
            using (response)
            using (var buffer = new MemoryStream())
            {
                result.Code = (int)response.StatusCode;
                foreach (string key in response.Headers.AllKeys)
                {
                    result.Headers[key] = response.Headers[key];
                }
                response.GetResponseStream()?.CopyTo(buffer);
                result.Body = buffer.ToArray();
            }
        }

        /// <summary>On the player loop's thread: the response is filled in and the operation completes.</summary>
        private void Finish(Result result)
        {
            if (m_Aborted)
            {
                result = new Result { Error = "Request aborted" };
            }
            responseCode = result.Code;
            m_ResponseHeaders = result.Headers;
            isNetworkError = result.Body == null;
            error = result.Error;
            if (result.Body != null)
            {
                downloadedBytes = (ulong)result.Body.Length;
                string handlerError = downloadHandler?.Receive(result.Body);
                if (handlerError != null)
                {
                    error = handlerError;
                }
            }
            downloadProgress = 1f;
            isDone = true;
            m_Operation.Complete();
        }
    }
}
