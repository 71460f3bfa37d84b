using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// The realtime (Photon) connection's settings: clients only meet players of the same protocol
    /// version, and a ping above highPing marks the player as a high-ping one.
    /// </summary>
    public class RealtimeSettings : ScriptableObject
    {
        public string photonProtocolVersion = "1";
        public int highPing = 250;
    }
}
