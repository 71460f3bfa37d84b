namespace zaltanix.coreserver.friends
{
    /// <summary>
    /// The players the game suggests as friends.
    /// </summary>
    public class SuggestedFriendsModel
    {
    }
}
