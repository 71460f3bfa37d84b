/*
 * Writes each analytics event to the Unity log as its ToString text, after a shared "#analytics#"
 * prefix that marks it in the log. Nothing is sent anywhere else or kept.
 */
using UnityEngine;

namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// Analytics that goes to the log.
    /// </summary>
    public class LogAnalyticsProvider : IAnalyticsProvider
    {
        public void SendEvent(ErrorEvent errorEvent)
        {
            Debug.Log("#analytics# " + errorEvent);
        }

        public void SendEvent(DesignEvent designEvent)
        {
            Debug.Log("#analytics# " + designEvent);
        }

        public void SendEvent(ResourceEvent resourceEvent)
        {
            Debug.Log("#analytics# " + resourceEvent);
        }
    }
}
