/*
 * Fills the player profile screen each time it starts to show: the nick and id taken from the
 * split nick, the main character's level and experience, owned characters and cards against those
 * defined, and four statistics read from the statistics system by key. Every value is read once
 * per show and nothing is subscribed, so changes made while the menu is open appear only on the
 * next show.
 */
using System;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.Statistics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class UserProfileMenu : KillShowBasicMenu
    {

        public TextMeshProUGUI nickNameLabel;
        public TextMeshProUGUI userIdLabel;
        public TextMeshProUGUI userLevelLabel;
        public TextMeshProUGUI userExperienceLabel;

        public Image avatarIcon;
        public Image clanIcon;

        public UserStatWidget victoriesWidget;
        public UserStatWidget maxTrophiesWidget;
        public UserStatWidget championsWidget;
        public UserStatWidget arsenalWidget;
        public UserStatWidget matchesPlayedWidget;
        public UserStatWidget totalDonationsWidget;
        public FavoriteChampionWidget favoriteChampionWidget;
        public FavoriteArsenalWidget[] favoriteArsenalWidgets;

#pragma warning disable CS0649
        [Inject(Id = "localplayer")]
        private UserModel _userModel;

        [Inject(Id = "localplayer")]
        private GameDynamicModel _dynamicModel;

        [Inject]
        private GameStaticModel _staticModel;

        [Inject]
        private CharacterWarehouse _characterWarehouse;

        [Inject]
        private StatisticsSystem _statisticsSystem;

        [Inject]
        private GameStaticModel _gameStaticModel;

#pragma warning restore CS0649

        public void OnInAnimationStart()
        {
            // A nick without '#' splits into a single part, so the id label is emptied; "abc#42"
            // gives "abc" and "#42".
            string[] nickAndId = _userModel.nick.Value.Split('#');
            nickNameLabel.text = nickAndId[0]; // just nick
            if(nickAndId.Length > 1)
            {
                userIdLabel.text = "#" + nickAndId[1];
            }
            else
            {
                userIdLabel.text = string.Empty;
            }

            CharacterDynamicModel characterDynamicModel = (CharacterDynamicModel)this._dynamicModel.GetMainCharacter();
            CharacterStaticModel characterStaticModel = (CharacterStaticModel)this._staticModel.GetCharacter(this._dynamicModel.main_player_id);

            int level = characterDynamicModel.level;
            // The stored level is zero-based, so it is displayed plus one, as the top bar does.
            userLevelLabel.text = (level + 1).ToString();

            // The target index is clamped to the table's last entry, as in the top bar, and the
            // label shows current xp over that target.
            int experienceIndex = Mathf.Min(level, characterStaticModel.ExperienceRequired.Length - 1);
            int maxExperience = Mathf.FloorToInt(characterStaticModel.ExperienceRequired[experienceIndex]);

            userExperienceLabel.text = ((int)characterDynamicModel.xp).ToDotSeparated() + "/" + maxExperience.ToDotSeparated();

            int valueStat = this._statisticsSystem.GetProgressValue("Victories", 0);
            victoriesWidget.SetValue(valueStat.ToDotSeparated());

            valueStat = this._statisticsSystem.GetProgressValue("MaxTrophies", 0);
            maxTrophiesWidget.SetValue(valueStat.ToDotSeparated());

            // One is subtracted from both character counts, so 8 defined and 3 owned read 2/7.
            int totalChampions = this._staticModel.characters.Count - 1;
            int myChampions = this._dynamicModel.characters.Count - 1;
            championsWidget.SetValue(myChampions.ToDotSeparated() + "/" + totalChampions.ToDotSeparated());

            // Cards are counted with no adjustment, unlike characters, so 12 owned of 40 defined
            // read 12/40.
            int totalCards = this._staticModel.arsenal.Count;
            int myCards = this._dynamicModel.cards.Count;
            arsenalWidget.SetValue(myCards.ToDotSeparated() + "/" + totalCards.ToDotSeparated());

            valueStat = this._statisticsSystem.GetProgressValue("MatchesPlayed", 0);
            matchesPlayedWidget.SetValue(valueStat.ToDotSeparated());

            valueStat = this._statisticsSystem.GetProgressValue("Donations", 0);
            totalDonationsWidget.SetValue(valueStat.ToDotSeparated());
        }
    }
}
