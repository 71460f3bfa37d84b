using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using Zaltanix.Kernel;
using Zaltanix.Server.Engine.Events;
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.engine
{
    /// <summary>
    /// Sends the calls one at a time, in the scheduler's order, as an HTTP form POST of the call's
    /// parameters to the server address followed by the call's command. The JSON reply fills the
    /// call's fields (result, errorCode and its reply members) before ProcessResult runs. A send
    /// without a usable reply is tried again after a delay while the call has tries left; then the
    /// call fails with a fatal result and ConnectionError.
    /// </summary>
    public class WebCallEngine : MonoBehaviour, IWebCallEngine
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        [Inject] private IWebCallScheduler _scheduler;
        [Inject] private CoreServerSettings _serverSettings;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        private Coroutine _processing;

        private void Start()
        {
            InitEngine();
        }

        public void AddNewCall(CallBase newCall)
        {
            newCall.leftTries = _serverSettings.callTries;
            _scheduler.AddRequest(newCall);
        }

        public void InitEngine()
        {
            if (_processing == null)
            {
                _processing = StartCoroutine(ProcessCalls());
            }
        }

        /// <summary>
        /// Stops sending and drops the waiting calls; a call being sent gets no result.
        /// </summary>
        public void Stop()
        {
            if (_processing != null)
            {
                StopCoroutine(_processing);
                _processing = null;
            }
            _scheduler.Clear();
        }

        private IEnumerator ProcessCalls()
        {
            while (true)
            {
                CallBase call = _scheduler.GetNextCallToProcess();
                if (call == null)
                {
                    yield return null;
                }
                else
                {
                    yield return Process(call);
                }
            }
        }

        private IEnumerator Process(CallBase call)
        {
            string url = _serverSettings.serverUrl.TrimEnd('/') + "/" + call.command.TrimStart('/');
            var form = call.callParameters.ToDictionary(p => p.Key, p => Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            bool answered = false;
            while (!answered && call.leftTries > 0)
            {
                _messageBus.Notify(new CallStartedEvent(call));
                Task<string> send = Post(url, form, TimeSpan.FromSeconds(_serverSettings.callTimeoutSeconds));
                yield return new WaitUntil(() => send.IsCompleted);

                string error = send.IsFaulted ? send.Exception.GetBaseException().Message : send.IsCanceled ? "timed out" : Populate(call, send.Result);
                answered = error == null;
                if (!answered)
                {
                    Debug.LogWarning("#server# " + call.command + " failed: " + error);
                    _messageBus.Notify(new CallClientErrorEvent(call, error));
                    call.leftTries--;
                    if (call.leftTries > 0)
                    {
                        yield return new WaitForSecondsRealtime(_serverSettings.retryDelaySeconds);
                    }
                }
            }

            if (!answered)
            {
                call.result = (int)CallBase.eResult.RESULT_FATAL_ERROR;
                call.errorCode = ErrorCodes.ConnectionError;
            }
            else if (call.result == (int)CallBase.eResult.RESULT_OK)
            {
                _messageBus.Notify(new CallSuccessEvent(call));
            }
            else
            {
                _messageBus.Notify(new CallServerErrorEvent(call));
            }
            try
            {
                call.ProcessResult();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Fills the call from the reply; returns the error when the reply is not a JSON object.
        /// </summary>
        private static string Populate(CallBase call, string reply)
        {
            try
            {
                JsonConvert.PopulateObject(reply, call);
                return null;
            }
            catch (JsonException e)
            {
                return "unreadable reply: " + e.Message;
            }
        }

        private static async Task<string> Post(string url, Dictionary<string, string> form, TimeSpan timeout)
        {
            using (var cancel = new CancellationTokenSource(timeout))
            using (HttpResponseMessage response = await Client.PostAsync(url, new FormUrlEncodedContent(form), cancel.Token).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }
}
