/*
 * Gets a push registration token through Prime31's GoogleCloudMessaging and reports it to the
 * server. Zenject injects the message bus, call factory and settings, and the injected OnInject
 * method subscribes to login success and to EventRequestToken. A request saves the app version in
 * PlayerPrefs, hooks the registration events and registers with the sender id. On success, a
 * coroutine sends the token in a user update call; if that call succeeds the token is saved, and
 * if it fails the token is deleted.
 */
using System.Collections;

namespace zaltanix.game.remotepush
{
    using Zaltanix.Kernel;
    using Zaltanix.Messaging;

    using zaltanix.corebase;
    using zaltanix.coreserver.calls;
    using zaltanix.coreserver.calls.user;
    using zaltanix.kernel;
    using UnityEngine;
    using Zenject;
    using Prime31;

    public class PushTokenRRequestService : MonoBehaviour
    {
        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;

        [Inject]
        private CallFactory _callCreator;

        [Inject]
        private GameSettings _gameSettings;

        string LAST_TOKEN_KEY = "last_token";
        string LAST_TOKEN_VERSION = "last_token_version";

        [Inject]
        private void OnInject()
        {
            _messageBus.Subscribe<LoginOkEvent>(RequestIfChangedVersionRequestToken);
            _messageBus.Subscribe<EventRequestToken>(RequestPermission);
        }


        public void RequestIfChangedVersionRequestToken(IMessageBusEvent eventData)
        {
            Debug.Log("#push# Test if is neccesary claim token at login...");
            string oldToken = PlayerPrefs.GetString(LAST_TOKEN_KEY, string.Empty);
            // Defaults to the running version, so when no version was ever saved the check below
            // is false and nothing is requested.
            float lastTryVersion = PlayerPrefs.GetFloat(LAST_TOKEN_VERSION, _gameSettings.APP_VERSION);
            // Re-requests only when no token is saved and the last request came from a different
            // app version.
            if (oldToken == string.Empty && lastTryVersion != _gameSettings.APP_VERSION)
            {
                // Si no hay token, y la última vez que lo intentè era con otra versión.
                // Vuelvo a demandarlo, por si se cambió los senderid o similar.
                Debug.Log("#push# Not token but already demanded, demanding again...");
                RequestPermission(new EventRequestToken());
            }
            else
            {
                Debug.Log("#push# Token not demanded");
            }
        }

        /// <summary>
        /// The coroutine ends at once; the server result arrives through the callbacks given to
        /// Call.
        /// </summary>
        private IEnumerator SendTokenToServer(string token)
        {

            CallUserUpdateToken token_update = _callCreator.Create<CallUserUpdateToken>();
            token_update.language = Application.systemLanguage.ToString();
            token_update.token = token;

            token_update.Call(
                delegate (CallBase CallObject)
                {
                    PlayerPrefs.SetString(LAST_TOKEN_KEY, token);
                },
                
                 delegate (CallBase CallObject)
                 {
                     PlayerPrefs.DeleteKey(LAST_TOKEN_KEY);
                 }
            );
            yield break;
        }

        void RequestPermission(IMessageBusEvent eventData)
        {
            Debug.Log("#push# Requesting token...");
            // Saved before registering, so a later login with the same version and no token does
            // not request again.
            PlayerPrefs.SetFloat(LAST_TOKEN_VERSION, _gameSettings.APP_VERSION);
            // Removing before adding keeps a single subscription per handler on these static
            // events, however many requests are made.
            GoogleCloudMessagingManager.registrationSucceededEvent -= OnRegistrationSucceeded;
            GoogleCloudMessagingManager.registrationSucceededEvent += OnRegistrationSucceeded;

            GoogleCloudMessagingManager.registrationFailedEvent -= OnRegistrationFailed;
            GoogleCloudMessagingManager.registrationFailedEvent += OnRegistrationFailed;

            Debug.Log("TOKEN PREREGISTER");
            GoogleCloudMessaging.register(_gameSettings.GOOGLE_SENDER_ID);
            Debug.Log("TOKEN POSTREGISTER");
        }

        private void OnRegistrationSucceeded(string regId)
        {
            Debug.Log("TOKEN SENDTOKENTOSERVER");
            StartCoroutine(SendTokenToServer(regId));
            Debug.Log("TOKEN ------(received)-------");
        }

        private void OnRegistrationFailed(string regId)
        {
            Debug.Log("TOKEN FAIL");
        }

        /// <summary>
        /// Unhooks the static events so they do not call back into a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            GoogleCloudMessagingManager.registrationSucceededEvent -= OnRegistrationSucceeded;
            GoogleCloudMessagingManager.registrationFailedEvent -= OnRegistrationFailed;
        }
    }

}
