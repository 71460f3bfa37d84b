/*
 * Shows one team on the loading screen, handing each player of the team to the character widget at
 * the same index.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class LoadingTeamWidget : MonoBehaviour
    {
        public TeamModel teamModel { get; private set; }

        public SelectedTeamCharacterWidget[] teamCharacterWidgets;

        public void SetTeamModel(TeamModel newTeamModel)
        {
            teamModel = newTeamModel;
        }

        /// <summary>
        /// SetTeamModel must be called first. Expects no more players than teamCharacterWidgets has
        /// entries; widgets past the player count are left as they were.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            for (int n = 0; n < teamModel.players.Count; n++)
            {
                RoomPlayerModel playerModel = teamModel.players[n];
                SelectedTeamCharacterWidget teamCharacterWidget = teamCharacterWidgets[n];
                teamCharacterWidget.SetPlayerModel(playerModel);
                teamCharacterWidget.Show();
            }
        }

        public void Hide()
        {
            teamModel = null;
            gameObject.SetActive(false);
        }
    }
}
