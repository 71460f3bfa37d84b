/*
 * Holds only inspector-set data for one masked tutorial widget: the rect to mask, the hand
 * animation settings, the focus mode and an optional draggable widget to disable.
 * KillshowTutorialController.GetMaskedWidget finds a widget by its typeWidget.
 */
using zaltanix.killshow;
using UnityEngine;

public class MaskedTutorialWidget : MonoBehaviour {

    public TYPE_MASKED_WIDGET typeWidget;
    public RectTransform rectToMask;

    [Header("HAND ANIMATION")]
    public bool flipHand;
    public bool doAnimation;
    public float maxAngle = 50;
    public float inputSpeed = 10;
    public float inputRadius = 2;

    public float startAngle;
    public bool isReverse;

    public bool blackMaskEnable;

    public TYPE_FOCUS_MODE focusMode;

    public bool disableDraggableWidget;
    public DraggableWidget draggableWidget;
}
