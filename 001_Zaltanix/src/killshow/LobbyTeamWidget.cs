/*
 * Spreads a team's players over the fixed player widgets, clears the remaining slots and passes
 * its own refresh callback to each filled slot.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class LobbyTeamWidget : MonoBehaviour
    {
        private LobbyPlayerWidget.OnRefresh _refreshCallback;

        public LobbyPlayerWidget[] playerWidgets;

        public void SetRefreshCallback(LobbyPlayerWidget.OnRefresh newRefreshCallback)
        {
            _refreshCallback = newRefreshCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            _refreshCallback = null;
        }

        /// <summary>
        /// Set the refresh callback before this call, since only the callback held at that moment
        /// is handed to the player widgets. A null team clears every slot; otherwise the team must
        /// have no more players than playerWidgets. E.g. 2 players and 3 widgets leave the third
        /// slot empty.
        /// </summary>
        public void SetTeamModel(TeamModel teamModel)
        {
            int playerCount = 0;
            if (teamModel != null)
            {
                playerCount = teamModel.players.Count;
                for (int n = 0; n < playerCount; n++)
                {
                    var playerWidget = playerWidgets[n];
                    var roomPlayerModel = teamModel.players[n];
                    playerWidget.SetRoomPlayerModel(roomPlayerModel);
                    playerWidget.SetRefreshCallback(_refreshCallback);
                }
            }

            // Passing null makes each remaining slot show the waiting placeholder.
            for (int n = playerCount; n < playerWidgets.Length; n++)
            {
                var playerWidget = playerWidgets[n];
                playerWidget.SetRoomPlayerModel(null);
            }
        }
    }
}
