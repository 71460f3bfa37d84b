// Stand-in for Prime31's Google Cloud Messaging plugin (Prime31): the events that carry the
// result of a registration (the registration id, or the error).
using System;

namespace Prime31
{
    public static class GoogleCloudMessagingManager
    {
        public static event Action<string> registrationSucceededEvent;
        public static event Action<string> registrationFailedEvent;

        internal static void RaiseRegistrationSucceeded(string registrationId)
        {
            registrationSucceededEvent?.Invoke(registrationId);
        }

        internal static void RaiseRegistrationFailed(string error)
        {
            registrationFailedEvent?.Invoke(error);
        }
    }
}
