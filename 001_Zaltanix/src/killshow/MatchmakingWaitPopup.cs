/*
 * Shows the matchmaking wait popup: the average wait, a spinning icon, the time since it opened,
 * and a high-ping warning. OnInAnimationStart records the start time, switches the music, starts
 * CheckStatus and shows the close button only to the party host. Update redraws the spinner and
 * timer every frame, and OnOutAnimationStart stops the coroutine. The close button hides the
 * popup, sets lobby music and disconnects from matchmaking.
 */
using System.Collections;

using Zaltanix.Core.Game.Utils.ExtensionMethods;

using zaltanix.killshow.sound;

using TMPro;

using UnityEngine;

using Zenject;

namespace zaltanix.killshow
{
    public class MatchmakingWaitPopup : KillShowBasicMenu
    {
        /// <summary>
        /// Degrees per second around Z, scaled by deltaTime in Update; at 60 fps the icon turns
        /// about 1.67 degrees a frame.
        /// </summary>
        public const float LOADING_ROTATION_SPEED = 100F;

        public RectTransform loadingIconTransform;
        public TextMeshProUGUI averageTimeLabel;
        public TextMeshProUGUI timeLapsedLabel;
        public TextMeshProUGUI warningLabel;
        public BasicButton closeButton;

        [Inject]
        private RealtimeNetworkController _realtimeNetworkController;

        [Inject]
        private LobbySystem _lobbySystem;

        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;

        [Inject]
        private MatchmakingController _matchmakingController;

        [Inject]
        private FMODAudioSystem _fmodAudioSystem;

        private Coroutine _checkStatusCoroutine;

        private float _timeLapsed;
        private bool _warningShown;

        public void OnInAnimationStart()
        {
            // The average is rounded up to whole seconds before formatting, so 12.3 is shown as 13
            // seconds.
            string avgTimeCronometer = Mathf.CeilToInt( _gameDynamicModel.mmAverageWaitTime ).ToCronometer();
            averageTimeLabel.text = Language.Get( "BU_AVERAGE_TIME", "BUILDER" ) + avgTimeCronometer;

            // Holds the opening time, not a duration; Update subtracts it from the current real
            // time, which ignores timeScale.
            _timeLapsed = Time.realtimeSinceStartup;

            _fmodAudioSystem.SetMusicMode(FMODAudioSystem.eMusicMode.MATCHMAKING);

            warningLabel.gameObject.SetActive( false );
            _warningShown = false;

            _checkStatusCoroutine = StartCoroutine( CheckStatus() );

            if( _lobbySystem.IsPartyHost() )
            {
                closeButton.gameObject.SetActive( true );
            }
            else
            {
                closeButton.gameObject.SetActive( false );
            }

            SoundData.UISound( $"event:/Sound/UI/ui_popup_open" );
        }

        public void OnOutAnimationStart()
        {
            if( _checkStatusCoroutine != null )
            {
                StopCoroutine( _checkStatusCoroutine );
                _checkStatusCoroutine = null;
            }

            SoundData.UISound( $"event:/Sound/UI/ui_popup_close" );
        }

        public void OnMatchmakingCloseButtonClick()
        {
            // Ignored when the popup is not visible, so the music change and disconnect only
            // happen for an open popup.
            if( !isVisible )
            {
                return;
            }

            Hide();

            _fmodAudioSystem.SetMusicMode(FMODAudioSystem.eMusicMode.MAIN_WITHOUT_JINGLE);

            _matchmakingController.waitMatchamakingHandler.DisconnectAndUpdateStatus();
        }

        private void Update()
        {
            float t = Time.deltaTime;

            // Rotate search wheel
            loadingIconTransform.Rotate( Vector3.forward * LOADING_ROTATION_SPEED * t );

            // Update timeLapsed
            string timeLapsed = Mathf.CeilToInt( Time.realtimeSinceStartup - _timeLapsed ).ToCronometer();
            timeLapsedLabel.text = timeLapsed;
        }

        private IEnumerator CheckStatus()
        {
            RealtimeNetworkModel model = _realtimeNetworkController.model;
            // Polls once per frame until the network leaves Joining, then waits one more frame
            // before checking ping.
            while( model.state == RealtimeNetworkModel.EState.Joining )
            {
                yield return null;
            }

            yield return null;

            while( true )
            {
                // The warning is shown at most once per opening, because _warningShown is reset
                // only in OnInAnimationStart.
                if( !_warningShown && model.isHighPingUser )
                {
                    _warningShown = true;
                    warningLabel.gameObject.SetActive( true );
                }

                yield return null;
            }
        }
    }
}
