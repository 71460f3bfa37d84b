using System;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.friends;
using Zenject;

namespace zaltanix.corebase
{
    /// <summary>
    /// The player's friends, changed through the server; each reply brings the friends and
    /// requests into the player's data. onError gets the call's error code.
    /// </summary>
    public class FriendsSystem
    {
        [Inject] private CallFactory _callFactory;

        public void InviteFriend(string nick, Action onOk, Action<int> onError)
        {
            Send<CallInvite>(call => call.nick = nick, onOk, onError);
        }

        public void DeleteFriends(string[] nicks, Action onOk, Action<int> onError)
        {
            Send<CallRemove>(call => call.nicks = nicks, onOk, onError);
        }

        public void RefreshFriends(Action onOk, Action<int> onError)
        {
            Send<CallRefresh>(call => { }, onOk, onError);
        }

        private void Send<T>(Action<T> configure, Action onOk, Action<int> onError) where T : CallBase
        {
            T call = _callFactory.Create<T>();
            configure(call);
            call.Call(callObject => onOk?.Invoke(), callObject => onError?.Invoke(callObject.errorCode));
        }
    }
}
