namespace zaltanix.core.game.chat
{
    /// <summary>
    /// A decoded message with the name of the user who sent it.
    /// </summary>
    public class ChatMessagePair
    {
        public string Sender { get; private set; }
        public IChatMessage Message { get; private set; }

        public ChatMessagePair(string sender, IChatMessage message)
        {
            Sender = sender;
            Message = message;
        }
    }
}
