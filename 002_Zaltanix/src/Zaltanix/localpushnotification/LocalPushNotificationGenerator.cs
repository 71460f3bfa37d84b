using System.Collections.Generic;
using UnityEngine;

namespace localpushnotification
{
    /// <summary>
    /// Schedules the game's local notifications while the player is away: when the app goes to
    /// the background or quits, the notifications GenerateNotifications gives replace the ones
    /// scheduled before; when it comes back, they are cancelled. No device shows them here: the
    /// scheduled ones are kept in scheduled and written to the log.
    /// </summary>
    public abstract class LocalPushNotificationGenerator : MonoBehaviour
    {
        public readonly List<PendingNotification> scheduled = new List<PendingNotification>();

        public abstract PendingNotification[] GenerateNotifications();

        public void Schedule()
        {
            scheduled.Clear();
            foreach (PendingNotification notification in GenerateNotifications())
            {
                scheduled.Add(notification);
                Debug.Log("[LocalPushNotification] scheduled in " + notification.delaySeconds + " s: " + notification.subtitle);
            }
        }

        public void Cancel()
        {
            scheduled.Clear();
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                Schedule();
            }
            else
            {
                Cancel();
            }
        }

        private void OnApplicationQuit()
        {
            Schedule();
        }
    }
}
