namespace zaltanix.coreserver.friends
{
    /// <summary>
    /// One of the player's friends, as the lists and the chat show it; the nick is also the
    /// friend's chat user name.
    /// </summary>
    public class Friend
    {
        public string Nick;
        public string Avatar;
        public int Level;
        public int elo;
    }
}
