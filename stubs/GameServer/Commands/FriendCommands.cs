// Stand-in for the game server: friends, found by nick in any case. Asking a player who had
// already asked makes the two friends; otherwise the request waits for that player to ask back
// or for the asker to withdraw it. A player has at most MaxFriends friends. Removing a list of
// friends stops at the first nick that is no friend. The suggestions are the players nearest in
// elo who are neither friends nor asked.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class FriendCommands
    {
        public const int MaxFriends = 50;
        public const int Suggestions = 5;
        public const string DefaultAvatar = "defaultAvatar";

        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["Friends/Invite"] = Invite;
            commands["Friends/Cancel"] = Cancel;
            commands["Friends/Remove"] = Remove;
            commands["Friends/Refresh"] = Refresh;
        }

        private static Dictionary<string, object> Invite(Request request)
        {
            Account me = request.SessionAccount();
            Account other = Find(request, request.Get("nick"));
            PlayerData mine = Data(request, me), theirs = Data(request, other);
            if (other == me)
            {
                throw new CallError(ECallServerError.FriendsInvalidUser);
            }
            if (mine.FriendIds.Contains(other.Id))
            {
                throw new CallError(ECallServerError.FriendsUserAlreadyFriend);
            }
            if (mine.InvitedIds.Contains(other.Id))
            {
                throw new CallError(ECallServerError.FriendsUserAlreadyPending);
            }
            if (mine.InvitationIds.Contains(other.Id))
            {
                BecomeFriends(me, mine, other, theirs);
            }
            else
            {
                mine.InvitedIds.Add(other.Id);
                theirs.InvitationIds.Add(me.Id);
            }
            return Reply(request, me, other);
        }

        private static Dictionary<string, object> Cancel(Request request)
        {
            Account me = request.SessionAccount();
            Account other = Find(request, request.Get("nick"));
            if (!Data(request, me).InvitedIds.Remove(other.Id))
            {
                throw new CallError(ECallServerError.FriendsUserNotPending);
            }
            Data(request, other).InvitationIds.Remove(me.Id);
            return Reply(request, me, other);
        }

        private static Dictionary<string, object> Remove(Request request)
        {
            Account me = request.SessionAccount();
            foreach (string nick in JsonConvert.DeserializeObject<string[]>(request.Get("nicks")))
            {
                Account other = Find(request, nick);
                if (!Data(request, me).FriendIds.Remove(other.Id))
                {
                    throw new CallError(ECallServerError.FriendsNotFriends);
                }
                Data(request, other).FriendIds.Remove(me.Id);
                Rebuild(request, other);
            }
            return Reply(request, me);
        }

        private static Dictionary<string, object> Refresh(Request request)
        {
            Account me = request.SessionAccount();
            PlayerData mine = Data(request, me);
            mine.suggestedFriends.players = request.State.Accounts.Values
                .Where(other => other != me && request.State.Players.ContainsKey(other.Id)
                    && !mine.FriendIds.Contains(other.Id) && !mine.InvitedIds.Contains(other.Id) && !mine.InvitationIds.Contains(other.Id))
                .OrderBy(other => Math.Abs(other.Elo - me.Elo))
                .Take(Suggestions)
                .ToDictionary(other => other.Nick, other => View(request, other));
            return Reply(request, me);
        }

        private static void BecomeFriends(Account me, PlayerData mine, Account other, PlayerData theirs)
        {
            if (mine.FriendIds.Count >= MaxFriends)
            {
                throw new CallError(ECallServerError.FriendsMaxFriendsReached);
            }
            if (theirs.FriendIds.Count >= MaxFriends)
            {
                throw new CallError(ECallServerError.FriendsOtherMaxFriendsReached);
            }
            mine.InvitationIds.Remove(other.Id);
            mine.InvitedIds.Remove(other.Id);
            theirs.InvitationIds.Remove(me.Id);
            theirs.InvitedIds.Remove(me.Id);
            mine.FriendIds.Add(other.Id);
            theirs.FriendIds.Add(me.Id);
        }

        private static Account Find(Request request, string nick)
        {
            Account account = request.State.Accounts.Values.FirstOrDefault(a => a.Nick.Equals(nick, StringComparison.OrdinalIgnoreCase));
            if (account == null || !request.State.Players.ContainsKey(account.Id))
            {
                throw new CallError(ECallServerError.FriendsInvalidUser);
            }
            return account;
        }

        private static PlayerData Data(Request request, Account account)
        {
            return request.State.Players[account.Id];
        }

        /// <summary>
        /// The player as its friends see it: its avatar (a player has none of its own, so the
        /// lobby's default one) and its main character's level.
        /// </summary>
        private static PlayerData.Friend View(Request request, Account account)
        {
            PlayerData data = Data(request, account);
            PlayerData.Character main;
            data.characters.TryGetValue(data.main_player_id ?? string.Empty, out main);
            return new PlayerData.Friend { Nick = account.Nick, Avatar = DefaultAvatar, Level = main == null ? 0 : main.level, elo = account.Elo };
        }

        /// <summary>
        /// Remakes the account's lists by nick from its ids.
        /// </summary>
        private static void Rebuild(Request request, Account account)
        {
            PlayerData data = Data(request, account);
            Func<HashSet<string>, Dictionary<string, PlayerData.Friend>> byNick =
                ids => ids.Select(id => request.State.Accounts[id]).ToDictionary(friend => friend.Nick, friend => View(request, friend));
            data.friends = new PlayerData.FriendList
            {
                friends = byNick(data.FriendIds),
                invitations = byNick(data.InvitationIds),
                invited = byNick(data.InvitedIds)
            };
        }

        private static Dictionary<string, object> Reply(Request request, Account me, Account other = null)
        {
            Rebuild(request, me);
            if (other != null)
            {
                Rebuild(request, other);
            }
            PlayerData mine = Data(request, me);
            var gameData = new Dictionary<string, object> { { "friends", mine.friends }, { "suggestedFriends", mine.suggestedFriends } };
            return new Dictionary<string, object> { { "game_data", gameData } };
        }
    }
}
