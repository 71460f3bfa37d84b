/*
 * Asks the player for a nick and submits it to the server. Setup stores a callback that runs once
 * the nick is accepted. OnAcceptButtonClick checks the input locally for emptiness, length and bad
 * words, then disconnects chat and calls ChangeNick; the success handler reconnects chat and the
 * error handler may show a message. Errors appear in a label that stays three seconds and then
 * fades, driven by one coroutine at a time. A player whose nick is no longer "guest" skips all
 * checks and is treated as accepted.
 */
using System.Collections;
using System.Collections.Generic;

using zaltanix.coreserver.controllers;

using Crosstales.BWF;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Zenject;

namespace zaltanix.killshow
{
    public class NickPopup : KillShowBasicPopup
    {
        /// <summary>
        /// Inclusive bounds used by IsValid: "abc" fails, while "abcd" through a 12-character nick
        /// pass.
        /// </summary>
        private const int MIN_NICK_LENGTH = 4;
        private const int MAX_NICK_LENGTH = 12;

        private const float ERROR_DURATION = 3F;
        private const float ERROR_FADE_OUT_DURATION = 0.2F;

        public InputField inputField;

        public CanvasGroup errorCanvasGroup;

        public TextMeshProUGUI errorLabel;

        [Inject]
        private ICallUserController _callUserController;

        [Inject]
        private corebase.user.UserController _userController;

        [Inject]
        private core.game.chat.ChatController _chatController;

        private OnAccept _acceptCallback = null;
        /// <summary>
        /// True while the server call is pending; OnAcceptButtonClick returns early so a second
        /// click cannot send another ChangeNick.
        /// </summary>
        private bool _isLoading = false;
        private Coroutine _waitAndDisableErrorCoroutine = null;

        public void Setup( OnAccept newAcceptCallback )
        {
            _acceptCallback = newAcceptCallback;
        }

        public void OnInAnimationStart()
        {
            errorCanvasGroup.alpha = 0F;
            inputField.text = string.Empty;
            _isLoading = false;
        }

        public void OnOutAnimationStart()
        {
            // Cleared so a callback from an earlier Setup is not reused the next time the popup
            // opens.
            _acceptCallback = null;
            StopWaitAndDisableError();
        }

        public void OnInputFieldClick()
        {
            // Clearing on click also removes the red markup that was inserted around bad words.
            inputField.text = string.Empty;
        }

        public void OnAcceptButtonClick()
        {
            if( _isLoading )
            {
                return;
            }

            if( _userController.View.Model.nick.Value != "guest" )
            {
                OnChangeNickOK();
                return;
            }

            string nick = inputField.text;

            if( string.IsNullOrEmpty(nick) )
            {
                ShowError( Language.Get( "ER_NICK_EMPTY", "ERRORS" ) );
                return;
            }

            if( !IsValid( nick ) )
            {
                // Length failures go through the server error handler with code 900 rather than a
                // separate message.
                OnChangeNickError( 900 );
                return;
            }

            List<string> badWords = BWFManager.GetAll( nick, ChatMenu.badwordMask );
            if( badWords != null && badWords.Count > 0 )
            {
                // Mark wraps each found word in bold red rich-text tags so the player sees the
                // rejected part; nothing is sent to the server.
                inputField.text = BWFManager.Mark( nick, badWords, "<b><color=red>", "</color></b>" );
                ShowError( Language.Get( "ER_NICK_BAD_WORDS", "ERRORS" ) );
                return;
            }

            _isLoading = true;

            _chatController.Disconnect();

            coreserver.controllers.CallUserController callUserController = ( coreserver.controllers.CallUserController ) _callUserController;
            callUserController.ChangeNick( nick, OnChangeNickOK, OnChangeNickError );
        }

        private void OnChangeNickOK()
        {
            _chatController.Connect();

            _isLoading = false;
            if( _acceptCallback != null )
            {
                _acceptCallback();
            }

            Hide();
        }

        private void OnChangeNickError( int errorNumber )
        {
            _isLoading = false;

            if( errorNumber == ErrorCodes.UsedOrInvalidNick )
            {
                ShowError( Language.Get( "ER_NICK_ERROR_900", "ERRORS" ) );
            }
            else if( errorNumber == ErrorCodes.UserAlreadyHasNick )
            {
                // The server reporting an existing nick is handled like success: chat reconnects,
                // the callback runs and the popup hides.
                OnChangeNickOK();
            }
        }

        /// <summary>
        /// Empty override, so a background click does nothing for this popup.
        /// </summary>
        public override void OnPopupBackgroundClick() { }

        private bool IsValid( string nick )
        {
            if( string.IsNullOrEmpty( nick ) )
            {
                return false;
            }

            if( nick.Length > MAX_NICK_LENGTH )
            {
                return false;
            }

            if( nick.Length < MIN_NICK_LENGTH )
            {
                return false;
            }

            return true;
        }

        private void ShowError( string error )
        {
            // Stopping the running coroutine restarts the three-second hold for each new error.
            StopWaitAndDisableError();
            _waitAndDisableErrorCoroutine = StartCoroutine( WaitAndDisableError( error ) );
        }

        private void StopWaitAndDisableError()
        {
            if( _waitAndDisableErrorCoroutine != null )
            {
                StopCoroutine( _waitAndDisableErrorCoroutine );
                _waitAndDisableErrorCoroutine = null;
            }
        }
        
        private IEnumerator WaitAndDisableError( string error )
        {
            errorCanvasGroup.alpha = 1F;
            errorLabel.text = error;

            yield return new WaitForSeconds( ERROR_DURATION );
            
            // After the 3 s hold the label fades to alpha 0 over 0.2 s, the same state
            // OnInAnimationStart sets.
            DG.Tweening.ShortcutExtensions46.DOFade( errorCanvasGroup, 0, ERROR_FADE_OUT_DURATION );
        }


        public delegate void OnAccept();
    }
}
