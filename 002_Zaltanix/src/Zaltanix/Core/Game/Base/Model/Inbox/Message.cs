namespace Zaltanix.Core.Game.Base.Model.Inbox
{
    /// <summary>
    /// A message to the player, with the loot that claiming it gives, until its expiration (Unix
    /// seconds).
    /// </summary>
    public class Message
    {
        public string id;
        public string from;
        public MessageText title;
        public MessageBody body;
        public int expiration;
    }
}
