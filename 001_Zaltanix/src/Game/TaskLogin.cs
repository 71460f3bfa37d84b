using UnityEngine;
using zaltanix.coreserver.controllers;
using Zenject;

namespace zaltanix.game
{
    /// <summary>
    /// Boot task that gives the player a session: logs in the player saved on this device, or
    /// registers a new one. A saved player the server no longer knows is registered anew. The
    /// task completes only with a session.
    /// </summary>
    public class TaskLogin : zaltanix.taskmanager.Task
    {
        [Inject] CallUserController _callUserController;

        protected override void DoStart()
        {
            if (_callUserController.HasSavedAccount)
            {
                _callUserController.Login(Complete, OnLoginFailed, null);
            }
            else
            {
                _callUserController.Register(Complete, OnRegisterFailed, null);
            }
        }

        void OnLoginFailed(int result, int errorCode)
        {
            if (errorCode == ErrorCodes.UnableToLoadUser)
            {
                _callUserController.Register(Complete, OnRegisterFailed, null);
            }
            else
            {
                Debug.LogError("#user# login failed: result " + result + ", error " + errorCode);
            }
        }

        void OnRegisterFailed(int result, int errorCode)
        {
            Debug.LogError("#user# register failed: result " + result + ", error " + errorCode);
        }
    }
}
