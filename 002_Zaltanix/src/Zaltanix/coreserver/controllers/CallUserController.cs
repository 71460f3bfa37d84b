/*
 * Wraps the user calls made through the call factory. Register sends the device model and the
 * country, then stores the new id, read from the injected local player, and the password from the
 * call's reply. Login reads those stored values back and sends them with the device and country.
 * Both pass the reply's result and error code to their failure callback. ChangeNick passes on only
 * the error code.
 */
using System;
using UnityEngine;
using Zaltanix.Kernel;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using Zenject;

namespace zaltanix.coreserver.controllers
{
    /// <summary>
    /// The player's account on the server. Register keeps the id and password of the new player
    /// in PlayerPrefs, so that later starts log in with them. A register or login that succeeds
    /// publishes LoginOkEvent.
    /// </summary>
    public class CallUserController : ICallUserController
    {
        private const string USER_ID_KEY = "user_id";
        private const string USER_PASSWORD_KEY = "user_password";

        [Inject] private CallFactory _callFactory;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;
        [Inject(Id = "localplayer")] private UserModel _userModel;

        public bool HasSavedAccount
        {
            // Checks only the id key, not the password key.
            get { return PlayerPrefs.HasKey(USER_ID_KEY); }
        }

        public void Register(Action actionRegisterCompleted, Action<int, int> actionRegisterFailed, GeoIpResult geoData)
        {
            var call = _callFactory.Create<CallUserRegister>();
            call.device = SystemInfo.deviceModel;
            // Country stays unset when no geo lookup result is given.
            if (geoData != null)
            {
                call.country = geoData.country;
            }
            call.Call(reply =>
            {
                // The id comes from the injected local player, not from a field of the call.
                PlayerPrefs.SetString(USER_ID_KEY, _userModel.id_user);
                PlayerPrefs.SetString(USER_PASSWORD_KEY, call.password);
                Debug.Log("#user# registered player " + _userModel.id_user + " (" + _userModel.nick.Value + ")");
                // Subscribers are notified before the caller's completion callback runs.
                _messageBus.Notify(new LoginOkEvent());
                actionRegisterCompleted();
            }, reply => actionRegisterFailed(reply.result, reply.errorCode));
        }

        public void Login(Action actionLoginCompleted, Action<int, int> actionLoginFailed, GeoIpResult geoData)
        {
            var call = _callFactory.Create<CallUserLogin>();
            // Reads back what Register stored; without a saved account, PlayerPrefs returns its
            // default here.
            call.idUser = PlayerPrefs.GetString(USER_ID_KEY);
            call.password = PlayerPrefs.GetString(USER_PASSWORD_KEY);
            call.device = SystemInfo.deviceModel;
            if (geoData != null)
            {
                call.country = geoData.country;
            }
            call.Call(reply =>
            {
                Debug.Log("#user# logged in player " + _userModel.id_user + " (" + _userModel.nick.Value + ")");
                _messageBus.Notify(new LoginOkEvent());
                actionLoginCompleted();
            }, reply => actionLoginFailed(reply.result, reply.errorCode));
        }

        /// <summary>
        /// The error callback gets the server's error code.
        /// </summary>
        public void ChangeNick(string nick, Action actionChangeCompleted, Action<int> actionChangeFailed = null)
        {
            var call = _callFactory.Create<CallUserChangeNick>();
            call.nick = nick;
            call.Call(reply => actionChangeCompleted(), reply =>
            {
                // With no failure callback, the error is dropped without notice.
                if (actionChangeFailed != null)
                {
                    actionChangeFailed(reply.errorCode);
                }
            });
        }
    }
}
