// Stand-in for Prime31's Google Cloud Messaging plugin (Prime31): registers the device for push
// messages. A registration under a sender id succeeds with a registration id made of the sender
// id and this machine's name; without a sender id it fails. The result is raised through
// GoogleCloudMessagingManager during the call.
using System;

namespace Prime31
{
    public static class GoogleCloudMessaging
    {
        public static void register(string gcmSenderId)
        {
            if (string.IsNullOrEmpty(gcmSenderId))
            {
                GoogleCloudMessagingManager.RaiseRegistrationFailed("INVALID_SENDER");
                return;
            }
            GoogleCloudMessagingManager.RaiseRegistrationSucceeded(gcmSenderId + ":" + Environment.MachineName);
        }
    }
}
