/*
 * Builds DOTween press and release sequences for a button frame and hands them to BasicButton. A
 * press scales the frame to 0.9 and, if enabled, tints it with the library's "buttonPressed"
 * color. A release returns it to scale one and white. Both sequences are paused and kept alive so
 * the button can replay them, and OnEnable resets the frame to its released look.
 */
namespace zaltanix.killshow
{
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.Utils;
using UnityEngine.UI; 
using DG.Tweening;

public class KillShowButtonTween : MonoBehaviour
{
        [Inject]
        private ColorLibrary _colorLibrary;
        public BasicButton button;
        public Image frame;
        private const float TWEEN_DURATION = 0.1f;
        private static Vector3 TWEEN_SCALE = new Vector3(0.9f, 0.9f, 0.9f);

        public bool shouldColorTween = true;

        void Start()
    {
        // When injection has not filled the field, the library is resolved from the project
        // context container.
        if (_colorLibrary == null)
        {
            _colorLibrary = ProjectContext.Instance.Container.Resolve<ColorLibrary>();
        }
        Color buttonPressedColor = _colorLibrary.GetAssociatedColor("buttonPressed");


        RectTransform frameRectTransform = frame.GetComponent<RectTransform>();
        // Pressed Tweens

            Sequence pressedTween = DOTween.Sequence();
            if (shouldColorTween)
                pressedTween.Join(frame.DOColor(buttonPressedColor, TWEEN_DURATION));

            pressedTween.Join(frameRectTransform.DOScale(TWEEN_SCALE, TWEEN_DURATION));
                
        
        // Paused so it does not play on creation; without auto-kill it survives completion and can
        // be replayed.
        pressedTween.Pause();
        pressedTween.SetAutoKill(false);

        button.SetPressedTween(pressedTween);

        // Released Tweens
        Sequence releasedTween = DOTween.Sequence();
        if (shouldColorTween)
            releasedTween.Join(frame.DOColor(Color.white, TWEEN_DURATION));

            releasedTween.Join(frameRectTransform.DOScale(Vector3.one, TWEEN_DURATION));
            
        releasedTween.Pause();
        releasedTween.SetAutoKill(false);

        button.SetReleasedTween(releasedTween); 

    }

    /// <summary>
    /// Resets the frame so it does not reappear shrunk or tinted after being disabled mid-press.
    /// </summary>
    private void OnEnable()
    {
        if (shouldColorTween)
        {
            frame.color = Color.white;
        }

        RectTransform frameRectTransform = frame.GetComponent<RectTransform>();
        frameRectTransform.localScale = Vector3.one;
    }

}
}
