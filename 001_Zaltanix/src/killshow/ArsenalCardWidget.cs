/*
 * Displays one arsenal card in the collection grid, either as an owned card with its level,
 * fragment progress and rarity name frame, or as a locked card that is grayed out and shows only
 * its name. A caller sets the callbacks, scroll rect, sorting order and a model or static model,
 * then calls Show. Show loads colors into shared statics on first use, hooks the drag events once
 * per instance and ends with Refresh. Horizontal drags move the card on its own temporary canvas
 * and fade it, while vertical drags are passed to the enclosing ScrollRect so the list still
 * scrolls. The ShowAs methods set mode, which drives the overlays and the drag fade.
 */
using System.Collections;
using zaltanix.killshow.sound;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
  public class ArsenalCardWidget : BasicButton
  {
    /// <summary>
    /// Sprite names indexed by staticModel.rarity, so rarity must be 0, 1 or 2; the same index
    /// selects the name frame color.
    /// </summary>
    public static string[] rarityFrames = new string[]
    {
      "arsenal_common_base_3x",
      "arsenal_rare_base_3x",
      "arsenal_epic_base_3x"
    };

    /// <summary>
    /// Color library keys in the same rarity order as rarityFrames, resolved once into
    /// _rarityNameFrameColors.
    /// </summary>
    public static string[] rarityNameFrameColorKeys = new string[]
    {
      "characterNameFrameCommon",
      "characterNameFrameRare",
      "characterNameFrameEpic"
    };

    /// <summary>
    /// Filled by the first Show of any instance and shared by all widgets.
    /// </summary>
    private static Color[] _rarityNameFrameColors = new Color[rarityNameFrameColorKeys.Length];

    /// <summary>
    /// Overlay state set by the ShowAs methods; it decides which effect image fades during a drag
    /// and which color is restored when the drag ends.
    /// </summary>
    public enum eMode
    {
      DEFAULT,
      SELECTED,
      ALREADY_EQUIPPED
    }

    public delegate void OnCardWidgetClick(ArsenalCardWidget widget);

    public Image frame;
    public Image nameFrame;
    public Image levelFrame;
    public TextMeshProUGUI levelLabel;
    public Slider fragmentsProgressBar;
    public Image fragmentsProgressBarForeground;
    public TextMeshProUGUI fragmentsLabel;
    public DraggableWidget draggableWidget;
    public Image selectedEffect;
    public Image darkEffect;

    public GameObject unlockedModeContainer;
    public GameObject lockedModeContainer;
    public TextMeshProUGUI lockedNameLabel;

    [Inject] private IAssetProvider _assetProvider;
    [Inject] private GameStaticModel _gameStaticModel;
    [Inject] private ColorLibrary _colorLibrary;
    [Inject] private GameController _gameController;
    [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;

    public eMode mode { get; private set; }

    /// <summary>
    /// Static colors loaded once from the injected library of whichever instance is shown first;
    /// later instances reuse them.
    /// </summary>
    private static Color _levelFrameUpgradeColor;
    private static Color _levelFrameDefaultColor;
    private static Color _labelUpgradeColor;
    private static Color _labelDefaultColor;
    private static Color _fragmentsProgressBarUpgradeColor;
    private static Color _fragmentsProgressBarDefaultColor;
    private static Color _selectedColor;
    private static Color _alreadyEquippedColor;
    /// <summary>
    /// Frame material captured from the first shown widget before any gray material is applied; it
    /// is used to undo the locked look when a pooled widget gets an owned card.
    /// </summary>
    private static Material _originalUIMaterial;
    private static bool _isStaticInitialized;

    private Canvas _canvas;
    private UnityEngine.UI.GraphicRaycaster _graphicRaycaster;
    private OnCardWidgetClick _clickCallback;
    /// <summary>
    /// Base sorting order of the surrounding UI; the drag canvas is placed one above it.
    /// </summary>
    private int _sortingOrder;
    /// <summary>
    /// Leftward drag distance, in anchored units, at which the fade reaches zero alpha.
    /// </summary>
    private const float MAX_DISTANCE = 500f;

    public CardModel model { get; private set; }
    public CardStaticModel staticModel { get; private set; }

    private bool _isInitialized;
    private ScrollRect _scrollRect;
    /// <summary>
    /// _isDragProcessed is set on the first drag event of a gesture so the direction is decided
    /// only once; _isValidDrag records whether that gesture became a horizontal card drag.
    /// </summary>
    private bool _isDragProcessed;
    private bool _isValidDrag;

    public void SetClickCallback(OnCardWidgetClick clickCallback)
    {
      _clickCallback = clickCallback;
    }

    public void SetScrollRect(ScrollRect scrollRect)
    {
      _scrollRect = scrollRect;
    }

    public void SetSortingOrder(int sortingOrder)
    {
      _sortingOrder = sortingOrder;
    }

    public void SetCardStaticModel(CardStaticModel newStaticModel)
    {
      staticModel = newStaticModel;
    }

    /// <summary>
    /// Owned cards take their static model from the card, so callers need only this setter; passing
    /// null clears the owned model but keeps the previous static model.
    /// </summary>
    public void SetCardModel(CardModel newModel)
    {
      model = newModel;
      if (model != null)
      {
        SetCardStaticModel(model.staticModel);
      }
    }

    /// <summary>
    /// Precondition: staticModel must be set, because its id and rarity are read below.
    /// </summary>
    public void Show()
    {
      // Removes at once any tutorial component left from a previous card in this pooled widget;
      // Refresh adds a new one if the current card needs it.
      var maskedTutorialWidget = GetComponent<MaskedTutorialWidget>();
      if (maskedTutorialWidget != null)
      {
        DestroyImmediate(maskedTutorialWidget);
      }
      gameObject.SetActive(true);

      // Runs once across all instances, and before the material changes below, so
      // _originalUIMaterial is the frame's untouched material.
      if (!_isStaticInitialized)
      {
        _isStaticInitialized = true;
        _levelFrameUpgradeColor = _colorLibrary.GetAssociatedColor("characterLevelFrameUpgrade");
        _labelUpgradeColor = _colorLibrary.GetAssociatedColor("characterFragmentsLabelUpgrade");
        _fragmentsProgressBarUpgradeColor = _colorLibrary.GetAssociatedColor("characterFragmentsProgressBarUpgrade");
        _levelFrameDefaultColor = _colorLibrary.GetAssociatedColor("characterLevelFrameDefault");
        _labelDefaultColor = _colorLibrary.GetAssociatedColor("characterFragmentsLabelDefault");
        _fragmentsProgressBarDefaultColor = _colorLibrary.GetAssociatedColor("characterFragmentsProgressBarDefault");
        _selectedColor = _colorLibrary.GetAssociatedColor("arsenalLoadoutSelected");
        _alreadyEquippedColor = _colorLibrary.GetAssociatedColor("arsenalLoadoutAlreadyEquipped");
        for (int i = 0; i < rarityNameFrameColorKeys.Length; ++i)
        {
          _rarityNameFrameColors[i] = _colorLibrary.GetAssociatedColor(rarityNameFrameColorKeys[i]);
        }
        _originalUIMaterial = frame.material;
      }

      // Per-instance guard so repeated Show calls on a reused widget do not subscribe the drag
      // handlers more than once.
      if (!_isInitialized)
      {
        _isInitialized = true;

        draggableWidget.onDragStart += OnBeginDrag;
        draggableWidget.onDragged += OnDrag;
        draggableWidget.onDragEnd += OnEndDrag;
      }

      SkillStaticModel skillModel = _gameStaticModel.GetSkill(staticModel.id);
      // The localized skill name fills both the unlocked label and the locked label.
      label.text = lockedNameLabel.text = Language.Get(skillModel.name, "ARSENAL");
      icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(skillModel.icon + "_3x");

      int rarity = staticModel.rarity;
      // Owned card: rarity-colored name frame and normal materials. Without a model the card is
      // locked: gray material, with only the locked container shown.
      if (model != null)
      {
        nameFrame.color = _rarityNameFrameColors[rarity];
        frame.material = _originalUIMaterial;
        icon.material = _originalUIMaterial;
        unlockedModeContainer.SetActive(true);
        lockedModeContainer.SetActive(false);
      }
      else
      {
        frame.material = _gameController.grayUIMaterial;
        icon.material = _gameController.grayUIMaterial;
        unlockedModeContainer.SetActive(false);
        lockedModeContainer.SetActive(true);
      }
      frame.sprite = _assetProvider.ProvideResourceByName<Sprite>(rarityFrames[rarity]);
      // Resets any fade left over from an earlier drag.
      draggableWidget.canvasGroup.alpha = 1f;

      Refresh();
    }

    /// <summary>
    /// Only owned cards have level and fragment data; locked cards are left as Show set them.
    /// </summary>
    public void Refresh()
    {
      if (model != null)
      {
        // The level is stored zero-based, so level 0 shows "1".
        levelLabel.text = (model.level + 1).ToString();
        InitFragments();
        // The cards with template ids explosive_grenade and heal_small get a fixed object name and
        // a MaskedTutorialWidget that highlights this card and receives its draggable widget with
        // disableDraggableWidget set. Any other card gets the default name and loses any such
        // component.
        if (model.templateId.Equals("explosive_grenade"))
        {
          gameObject.name = "ARSENALCARD_TUTORIAL";
          if (gameObject.GetComponent<MaskedTutorialWidget>() == null)
          {
            gameObject.AddComponent<MaskedTutorialWidget>();
          }
          var maskedTutorialWidget = GetComponent<MaskedTutorialWidget>();
          maskedTutorialWidget.rectToMask = this.transform.rectTransform();
          maskedTutorialWidget.typeWidget = TYPE_MASKED_WIDGET.ARSENAL_SLOT;
          maskedTutorialWidget.focusMode = TYPE_FOCUS_MODE.WHITE_HAND;
          maskedTutorialWidget.blackMaskEnable = true;
          maskedTutorialWidget.disableDraggableWidget = true;
          maskedTutorialWidget.draggableWidget = draggableWidget;
        }
        else if (model.templateId.Equals("heal_small"))
        {
          gameObject.name = "ARSENALCARD_EQUIP_TUTORIAL";
          if (gameObject.GetComponent<MaskedTutorialWidget>() == null)
          {
            gameObject.AddComponent<MaskedTutorialWidget>();
          }
          var maskedTutorialWidget = GetComponent<MaskedTutorialWidget>();
          maskedTutorialWidget.rectToMask = this.transform.rectTransform();
          maskedTutorialWidget.typeWidget = TYPE_MASKED_WIDGET.ARSENAL_SLOT_TO_EQUIP;
          maskedTutorialWidget.focusMode = TYPE_FOCUS_MODE.WHITE_HAND;
          maskedTutorialWidget.blackMaskEnable = true;
          maskedTutorialWidget.disableDraggableWidget = true;
          maskedTutorialWidget.draggableWidget = draggableWidget;
        }
        else
        {
          // The draggable widget is re-enabled before the tutorial component is removed, because
          // the tutorial setup was handed that widget with dragging disabled.
          gameObject.name = "ArsenalCardWidget";
          var maskedTutorialWidget = GetComponent<MaskedTutorialWidget>();
          if (maskedTutorialWidget != null)
          {
            if (maskedTutorialWidget.draggableWidget != null)
            {
              maskedTutorialWidget.draggableWidget.enabled = true;
            }
            Destroy(maskedTutorialWidget);
          }
        }
      }
    }

    /// <summary>
    /// Returns the pooled widget to an empty state: clears the models and callback, removes any
    /// drag canvas and tutorial component, restores the name, then deactivates it.
    /// </summary>
    public void Hide()
    {
      model = null;
      staticModel = null;
      _clickCallback = null;
      DestroyCanvas();
      gameObject.name = "ArsenalCardWidget";
      var maskedTutorialWidget = GetComponent<MaskedTutorialWidget>();
      if (maskedTutorialWidget != null)
      {
        if (maskedTutorialWidget.draggableWidget != null)
        {
          maskedTutorialWidget.draggableWidget.enabled = true;
        }
        Destroy(maskedTutorialWidget);
      }
      gameObject.SetActive(false);
    }

    /// <summary>
    /// SELECTED shows the tinted selected effect, ALREADY_EQUIPPED shows the darkened effect, and
    /// DEFAULT shows neither.
    /// </summary>
    public void ShowAsSelected()
    {
      selectedEffect.gameObject.SetActive(true);
      darkEffect.gameObject.SetActive(false);
      selectedEffect.color = _selectedColor;
      mode = eMode.SELECTED;
    }

    public void ShowAsAlreadyEquipped()
    {
      selectedEffect.gameObject.SetActive(false);
      darkEffect.gameObject.SetActive(true);
      darkEffect.color = _alreadyEquippedColor;
      mode = eMode.ALREADY_EQUIPPED;
    }

    public void ShowAsDefault()
    {
      selectedEffect.gameObject.SetActive(false);
      darkEffect.gameObject.SetActive(false);
      mode = eMode.DEFAULT;
    }

    /// <summary>
    /// Click path used by the draggable; it plays the button's click animation before the shared
    /// click handling.
    /// </summary>
    public void OnDraggableButtonClick()
    {
      uiButton.StartOnClickAnimations();
      OnButtonClick();
    }

    public void OnButtonClick()
    {
      // Plays the click sound, then passes this widget to the callback if one is set.
      SoundData.ClickSound(isBackButton, clickSound);
      if (_clickCallback != null)
      {
        _clickCallback(this);
      }
    }

    /// <summary>
    /// Precondition: model is not null. The fragment item and amount come from the entries for the
    /// next level. Example: holding 30 of 50 gives "30/50", a bar at 0.6 and default colors; at 50
    /// or more the ratio reaches 1 and all four elements switch to the upgrade colors.
    /// </summary>
    private void InitFragments()
    {
      // The index is clamped to the last entry once the arrays run out. Example: level 4 gives
      // nextLevel 5, and with 5 entries in evolution_items it clamps to index 4.
      int nextLevel = model.level + 1;
      string evolution_item = staticModel.evolution_items[Mathf.Clamp(nextLevel, 0, staticModel.evolution_items.Length - 1)];
      int currentFragments = _gameDynamicModel.GetItemQuantity(evolution_item);
      int fragments = staticModel.evolution_quantity[Mathf.Clamp(nextLevel, 0, staticModel.evolution_quantity.Length - 1)];
      fragmentsLabel.text = currentFragments + "/" + fragments;
      float progressPercent = (float)currentFragments / (float)fragments;
      fragmentsProgressBar.value = progressPercent;
      if (progressPercent >= 1.0f)
      {
        levelFrame.color = _levelFrameUpgradeColor;
        fragmentsLabel.color = _labelUpgradeColor;
        levelLabel.color = _labelUpgradeColor;
        fragmentsProgressBarForeground.color = _fragmentsProgressBarUpgradeColor;
      }
      else
      {
        levelFrame.color = _levelFrameDefaultColor;
        fragmentsLabel.color = _labelDefaultColor;
        levelLabel.color = _labelDefaultColor;
        fragmentsProgressBarForeground.color = _fragmentsProgressBarDefaultColor;
      }
    }

    // BEGIN DRAGGABLE

    private void CreateCanvas()
    {
      // Adds a nested Canvas with overrideSorting at _sortingOrder + 1 so the dragged card draws
      // above its siblings. A GraphicRaycaster is added because the nested canvas needs its own to
      // keep receiving pointer events. These are created once and stay until DestroyCanvas runs.
      if (_canvas == null)
      {
        _canvas = gameObject.AddComponent<Canvas>();
        _graphicRaycaster = gameObject.AddComponent<GraphicRaycaster>();
        _canvas.overrideSorting = true;
        _canvas.sortingLayerName = "UI";
        _canvas.sortingOrder = _sortingOrder + 1;
      }
    }

    /// <summary>
    /// Removes the drag canvas and raycaster; does nothing if no drag canvas exists.
    /// </summary>
    private void DestroyCanvas()
    {
      if (_canvas != null)
      {
        Destroy(_graphicRaycaster);
        _graphicRaycaster = null;
        Destroy(_canvas);
        _canvas = null;
        StartCoroutine(WaitAndRefresh());
      }
    }

    /// <summary>
    /// Waits one frame so the destroyed components are gone, then toggles the parent RectMask2D so
    /// it re-applies clipping to this widget, now back on the parent canvas.
    /// </summary>
    IEnumerator WaitAndRefresh()
    {
      yield return null;
      var mask = this.gameObject.GetComponentInParent<RectMask2D>();
      mask.enabled = false;
      mask.enabled = true;
    }

    private void OnBeginDrag(UnityEngine.EventSystems.PointerEventData data)
    {
      // Resets the per-gesture flags and disables the button so that releasing after a drag does
      // not count as a click. The ScrollRect always gets the begin event, because the gesture may
      // turn out to be a scroll.
      _isDragProcessed = _isValidDrag = false;
      button.enabled = false;
      _scrollRect.OnBeginDrag(data);
    }

    private void OnDrag(UnityEngine.EventSystems.PointerEventData data)
    {
      // The first move decides the gesture. A delta such as (12, 3), more horizontal than
      // vertical, drags the card out; a delta such as (2, 9) scrolls the list.
      if (!_isDragProcessed)
      {
        _isDragProcessed = true;
        if (Mathf.Abs(draggableWidget.deltaMovement.x) > Mathf.Abs(draggableWidget.deltaMovement.y))
        {
          _isValidDrag = true;
          CreateCanvas();
        }
        else
        {
          _isValidDrag = false;
        }
      }

      if (_isValidDrag)
      {
        draggableWidget.rectTransform.anchoredPosition += draggableWidget.deltaMovement;

        // In DEFAULT mode no effect image is faded; only the canvas group alpha changes, using the
        // alpha of the already-equipped color.
        if (mode == eMode.SELECTED)
        {
          SetEffectAlpha(selectedEffect, _selectedColor);
        }
        else if (mode == eMode.ALREADY_EQUIPPED)
        {
          SetEffectAlpha(darkEffect, _alreadyEquippedColor);
        }
        else
        {
          SetEffectAlpha(null, _alreadyEquippedColor);
        }
      }
      else
      {
        // Vertical gestures are forwarded so the list scrolls normally.
        _scrollRect.OnDrag(data);
      }
    }

    /// <summary>
    /// Only movement to the left of originalPosition fades the card: diff is clamped to 0 for
    /// rightward drags, and alpha = a * (1 + diff / 500). Example: with color alpha 1, a drag 250
    /// units left gives diff -250 and alpha 0.5, and 500 units left gives 0.
    /// </summary>
    private void SetEffectAlpha(Image effect, Color color)
    {
      float diff = Mathf.Min(draggableWidget.rectTransform.anchoredPosition.x - draggableWidget.originalPosition.x, 0f);
      float alpha = color.a + ((diff / MAX_DISTANCE) * color.a);
      draggableWidget.canvasGroup.alpha = alpha;

      if (effect != null)
      {
        // Color is a struct, so a copy is edited and then assigned back to the image.
        var colorCopy = color;
        colorCopy.a = alpha;
        effect.color = colorCopy;
      }
    }

    private void OnEndDrag(UnityEngine.EventSystems.PointerEventData data)
    {
      // Re-enables the button, snaps the card back to anchored position zero, clears the fade and
      // restores the current mode's effect color. It then removes the drag canvas and ends the
      // ScrollRect drag that OnBeginDrag started.
      button.enabled = true;
      draggableWidget.rectTransform.anchoredPosition = Vector2.zero;
      draggableWidget.canvasGroup.alpha = 1f;

      if (mode == eMode.SELECTED)
      {
        selectedEffect.color = _selectedColor;
      }
      else if (mode == eMode.ALREADY_EQUIPPED)
      {
        darkEffect.color = _alreadyEquippedColor;
      }

      DestroyCanvas();
      _scrollRect.OnEndDrag(data);
    }

    // END DRAGGABLE
  }
}
