namespace zaltanix.coreserver.friends
{
    /// <summary>
    /// The player's friends.
    /// </summary>
    public class FriendModel
    {
    }
}
