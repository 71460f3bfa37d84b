/*
 * Boot task that may sign the user into a social network and, after the game server login, links
 * that social account to the user. DoStart decides whether to authenticate from two PlayerPrefs
 * flags, and the task completes on both success and failure, so the boot never waits on linking.
 * On success it subscribes for LoginOkEvent; when that arrives it unsubscribes and checks the link
 * with the server, creating the link only when the server reports it does not exist.
 */
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Messaging;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.kernel;

namespace zaltanix.game
{
    public class TaskAuthenticate : zaltanix.taskmanager.Task
    {
        [Inject] IAuthenticationSystem _authenticateSystem;
        [Inject] zaltanix.corebase.user.UserModel _userModel;
        [Inject] CallFactory _callFactory;
        [Inject] Zaltanix.Kernel.IMessageBusGlobalSubscriber _messageBus;

        [Inject] protected CoreServerSettings serverSettings;

        protected override void DoStart()
        {
            // With social linking turned off in the server settings, the task finishes at once
            // without touching authentication.
            if (serverSettings.AvoidSocialLinking)
            {
                Complete();
                return;
            }

            // A user who authenticated before is signed in again silently; someone never asked is
            // asked exactly once, and anyone who already tried and never succeeded is skipped.
            if (PlayerPrefsX.GetBool("HasBeenAuthenticated") && !_authenticateSystem.IsAuthenticated())
            {
                _authenticateSystem.Authenticate(OnAuthenticateSuccess, OnAuthenticateFailed);
            }
            else if(!PlayerPrefsX.GetBool("HasTriedAuthentication"))
            {
                // The flag is set before calling Authenticate, so even a failed or abandoned
                // attempt counts and is not repeated on the next launch.
                PlayerPrefsX.SetBool("HasTriedAuthentication", true);

                _authenticateSystem.Authenticate(OnAuthenticateSuccess, OnAuthenticateFailed);
            }
            else
            {
                Complete();
            }

            
        }

        void OnAuthenticateSuccess(string info)
        {
            // Linking needs the server login to be done, so the work is deferred to LoginOkEvent
            // while the task completes now.
            _messageBus.Subscribe<LoginOkEvent>(OnLoginOk);
            Complete();
        }

        void OnAuthenticateFailed(string info)
        {
            Complete();
        }

        void OnLoginOk(Zaltanix.Messaging.IMessageBusEvent message)
        {
            // Unsubscribing first makes the link check run only once even if several LoginOkEvents
            // are sent.
            _messageBus.UnSubscribe<LoginOkEvent>(OnLoginOk);
            CheckIfUserModelLinked();
        }

        private void CheckIfUserModelLinked()
        {
            if (!_userModel.IsUserModelLinked)
            {
                var callCheckLink = _callFactory.Create<CallCheckLink>();

                // If authentication was lost between success and login, nothing is sent and the
                // created call object goes unused.
                if (_authenticateSystem.IsAuthenticated() == false)
                    return;
                
                callCheckLink.id = _authenticateSystem.GetUserId();

                callCheckLink.Call((reply) => { },
                    (reply) =>
                {
                    // Only the error code SocialNetworkLinkDoesNotExist leads to creating the
                    // link; success and other errors do nothing, and the update reply is ignored.
                    if (reply.errorCode == ErrorCodes.SocialNetworkLinkDoesNotExist)
                    {
                        var callUpdateLink = _callFactory.Create<CallUpdateLink>();
                        callUpdateLink.idUser = _userModel.id_user;
                        callUpdateLink.id = _authenticateSystem.GetUserId();
                        callUpdateLink.socialNetwork = _authenticateSystem.SocialNetworkName;
                        callUpdateLink.Call((linkReply) => { }, (linkReply) => { });
                    }
                });
            }
        }
    }
}
