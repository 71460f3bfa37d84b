/*
 * Shows a season's localized name and a live countdown, either to the season's start while it is
 * in pre-season or to its end otherwise. SetSeason stores the season. Show fills the labels and
 * starts a coroutine that re-reads the remaining seconds from the injected season system once per
 * second. Stop or Hide clear the season and end that coroutine. The pre-season flag is decided
 * once in Show and reused by every tick.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Zenject;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Utils.ExtensionMethods;


namespace zaltanix.killshow
{
    public class SeasonCountdownWidget : MonoBehaviour
    {

        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI timeLeftTitle;
        public TextMeshProUGUI timeLeftLabel;
        
        public ISeason season { get; private set; }

        [Inject]
        private SeasonSystem _seasonSystem;


        private bool _isPreSeason;
        private int _secondsLeft;        

        public void SetSeason(ISeason newSeason)
        {
            season = newSeason;

        }
        
        public void Show()
        {
            // With no season the time labels are hidden and no countdown starts. The name label
            // keeps whatever text it had.
            if (season == null)
            {
                timeLeftTitle.gameObject.SetActive(false);
                timeLeftLabel.gameObject.SetActive(false);
                return;
            }
            nameLabel.text = global::Language.Get(season.Id, "SEASONS");
            timeLeftTitle.gameObject.SetActive(true);
            timeLeftLabel.gameObject.SetActive(true);
            
            _isPreSeason = _seasonSystem.IsPreSeason(season.Id);
            if (_isPreSeason)
            {
                var seconds = _seasonSystem.CalculatePreSeasonSecondsRemaining(season.Id);
                timeLeftTitle.text = global::Language.Get("BU_STARTS_IN", "BUILDER");
                timeLeftLabel.text = seconds.ToShortReadableTime(2);
            }
            else
            {
                var seconds = _seasonSystem.CalculateSecondsRemaining(season.Id); 
                timeLeftTitle.text = global::Language.Get("BU_ENDS_IN", "BUILDER");
                timeLeftLabel.text = seconds.ToShortReadableTime(2);
            }
            StartCoroutine(RefreshSeason());
        }
        
        public void Stop()
        {
            season = null;
            StopAllCoroutines();
        }

        public void Hide()
        {
            Stop();
            gameObject.SetActive(false);
        }

        private IEnumerator RefreshSeason()
        {
            // Starting at int.MaxValue makes the loop body run at least once. It runs up to the
            // first yield inside StartCoroutine, so the label is rewritten during the same call to
            // Show.
            _secondsLeft = int.MaxValue;
            while(_secondsLeft > 0)
            {
                if (_isPreSeason)
                {
                    _secondsLeft = _seasonSystem.CalculatePreSeasonSecondsRemaining(season.Id); 
                    timeLeftLabel.text = _secondsLeft.ToShortReadableTime(2);
                }
                else
                {
                    // Only this branch clamps negative values to 0. In either branch the loop ends
                    // once the value read is 0 or less, after one last label update.
                    _secondsLeft = Mathf.Max(_seasonSystem.CalculateSecondsRemaining(season.Id), 0); 
                    timeLeftLabel.text = _secondsLeft.ToShortReadableTime(2);
            
                }
                yield return new WaitForSeconds(1);
            }
        }
    }
}
