/*
 * Unity asset, created from the Zaltanix/Chat Settings menu, holding the Photon Chat app id,
 * protocol version and tuning values exposed through get-only properties.
 */
using UnityEngine;

namespace zaltanix.core.game.chat
{
    [CreateAssetMenu(fileName = "ChatSettings", menuName = "Zaltanix/Chat Settings")]
    public class ChatSettings : ScriptableObject
    {
        [SerializeField]
        protected string _appId = "YOUR_PHOTON_CHAT_APP_ID";
        [SerializeField]
        protected string _protocolVersion = string.Empty;
        /// <summary>
        /// ValidateMessage rejects texts longer than this.
        /// </summary>
        [SerializeField]
        protected int _maxMessageLength = 140;
        /// <summary>
        /// Seconds the Reconnect coroutine waits between checks; with 1 and a timeout of 60 it
        /// gives up after about 61 waits.
        /// </summary>
        [SerializeField]
        protected int _reconnectTime = 1;
        [SerializeField]
        protected int _reconnectTimeout = 60;
        [SerializeField]
        protected string _clanChannelSuffix = "chat_channel_";

        public string AppId{ get{return _appId; }}
        /// <summary>
        /// ChatController appends "_development" or "_production" to this before connecting.
        /// </summary>
        public string ProtocolVersion { get { return _protocolVersion; } }
        public int MaxMessageLength { get { return _maxMessageLength; }}
        public int ReconnectTime { get { return _reconnectTime; }}
        public int ReconnectTimeout { get { return _reconnectTimeout; }}
        public string ClanChannelSuffix { get { return _clanChannelSuffix; }}
    }
}
