using Zaltanix.Server.Engine;

namespace zaltanix
{
    /// <summary>
    /// The game server's error codes that the client compares a call's errorCode with.
    /// </summary>
    public static class ErrorCodes
    {
        public const int ConnectionError = (int)ECallServerError.ConnectionError;
        public const int ServerUnderMaintenance = (int)ECallServerError.ServerUnderMaintenance;
        /// <summary>
        /// The session was replaced by a login on another device.
        /// </summary>
        public const int ResultSessionAnotherDevice = 101;
        public const int BuildingsNone = (int)ECallServerError.BuildingsNone;
        public const int ItemsNone = (int)ECallServerError.ItemsNone;
        public const int UnableToLoadUser = (int)ECallServerError.UnableToLoadUser;
        public const int UsedOrInvalidNick = (int)ECallServerError.UsedOrInvalidNick;
        public const int UserAlreadyHasNick = (int)ECallServerError.UserAlreadyHasNick;
        public const int SocialNetworkLinkDoesNotExist = (int)ECallServerError.SocialNetworkLinkDoesNotExist;
        public const int FriendsNotFriends = (int)ECallServerError.FriendsNotFriends;
        public const int FriendsInvalidUser = (int)ECallServerError.FriendsInvalidUser;
        public const int FriendsMaxFriendsReached = (int)ECallServerError.FriendsMaxFriendsReached;
        public const int FriendsUserAlreadyFriend = (int)ECallServerError.FriendsUserAlreadyFriend;
        public const int FriendsUserAlreadyPending = (int)ECallServerError.FriendsUserAlreadyPending;
        public const int FriendsOtherMaxFriendsReached = (int)ECallServerError.FriendsOtherMaxFriendsReached;
        public const int FriendsTodayMaxFriendsReached = (int)ECallServerError.FriendsTodayMaxFriendsReached;

        /// <summary>
        /// A chest command refused: no such chest of the player, the chest is not in the state the
        /// command needs (or another chest is opening), the player lacks the price.
        /// </summary>
        public const int ChestsInvalidInstanceId = 1800;
        public const int ChestsInvalidState = 1801;
        public const int ChestsNotEnoughResources = 1802;
    }
}
