/*
 * Holds one chat message as the JSON payload exchanged through Photon and the game server: sender,
 * text, Elo, level, clan, server timestamp, and a numeric kind and command value. Type is excluded
 * from JSON, so after decoding only TypeValue carries the kind.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace zaltanix.core.game.chat
{
    public class ChatMessage : IChatMessage
    {
        /// <summary>
        /// NONE is -1 and the others count from 0, so NORMAL_MESSAGE is 0, PRIVATE_MESSAGE 1,
        /// COMMAND 2, and MAX_COUNT equals the number of real kinds.
        /// </summary>
        public enum ChatType
        {
            NONE = -1,
            NORMAL_MESSAGE,
            PRIVATE_MESSAGE,
            COMMAND,
            MAX_COUNT
        }

        public string SenderId { get; set; }
        public string MessageText { get; set; }
        public int Elo { get; set; }
        public int Level { get; set; }
        public int TimeStamp { get; set; }
        public string ClanId { get; set; }
        [JsonIgnore]
        public ChatType Type { get; set; }
        public int TypeValue { get; set; }
        /// <summary>
        /// Meaningful only for COMMAND messages, such as ChatController.REFRESH_FRIENDS_COMMAND.
        /// </summary>
        public int CommandValue { get; set; }


        public void SetData(string senderId, string message, int elo, int level, string clanId, int time, int typeValue, int commandValue)
        {
            SenderId = senderId;
            MessageText = message;
            Elo = elo;
            Level = level;
            ClanId = clanId;
            TimeStamp = time;
            // Type is set here along with TypeValue, which is what is serialized and read back.
            Type = (ChatType)typeValue;
            TypeValue = typeValue;
            CommandValue = commandValue;
        }

    }
}
