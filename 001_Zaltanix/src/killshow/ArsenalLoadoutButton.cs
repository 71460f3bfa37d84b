/*
 * Represents one equipped slot of the arsenal loadout as a radio button. It shows the equipped
 * card's icon and rarity frame, or an empty plus slot, and fades a selection highlight in and out
 * through paused tween sequences that are rebuilt on each Refresh. The slot can be dragged on its
 * own temporary canvas and accepts drops. On a drop it takes the model from another loadout button
 * or a collection card widget and passes this slot and that model to the drop callback, leaving
 * the outcome to the caller.
 */
using zaltanix.killshow.sound;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using zaltanix.killshow;
using Zenject;

namespace zaltanix.killshow
{
  public class ArsenalLoadoutButton : RadioButton
  {
    public delegate void OnArsenalLoadoutButtonClick(ArsenalLoadoutButton button);
    public delegate void OnArsenalLoadoutButtonDrop(ArsenalLoadoutButton button, CardModel cardModel);

    public Image frame;
    public Image selectedEffect;
    public DraggableWidget draggableWidget;

    [Inject] private IAssetProvider _assetProvider;
    [Inject] private ColorLibrary _colorLibrary;
    [Inject] private GameStaticModel _gameStaticModel;

    /// <summary>
    /// Null means an empty slot; OnDisable clears it.
    /// </summary>
    public CardModel model { get; private set; }

    private bool _isInitialized;

    private OnArsenalLoadoutButtonClick _clickCallback;
    private OnArsenalLoadoutButtonDrop _dropCallback;

    private Canvas _canvas;
    private GraphicRaycaster _graphicRaycaster;

    /// <summary>
    /// Indexed by the card's rarity, so rarity must be 0, 1 or 2.
    /// </summary>
    private static string[] _rarityFrames = new string[]
    {
      "arsenal_slot_common",
      "arsenal_slot_rare",
      "arsenal_slot_epic"
    };

    /// <summary>
    /// Empty-slot tint, shared by all instances and loaded on the first Show.
    /// </summary>
    private static Color _emptyColor;
    private static bool _isStaticInitialized;

    private int _sortingOrder;
    private const float TWEEN_DURATION = 0.1f;

    /// <summary>
    /// Highlight color as set on the image before any tween; the show tween fades back to it.
    /// </summary>
    private Color _originalSelectedColor;

    public void SetSortingOrder(int sortingOrder)
    {
      _sortingOrder = sortingOrder;
    }

    public void SetClickCallback(OnArsenalLoadoutButtonClick clickCallback)
    {
      _clickCallback = clickCallback;
    }

    public void SetDropCallback(OnArsenalLoadoutButtonDrop dropCallback)
    {
      _dropCallback = dropCallback;
    }

    public void SetCardModel(CardModel newModel)
    {
      model = newModel;
    }

    public void Show()
    {
      gameObject.SetActive(true);

      if (!_isStaticInitialized)
      {
        _isStaticInitialized = true;
        _emptyColor = _colorLibrary.GetAssociatedColor("arsenalLoadoutButtonEmpty");
      }

      // Once per instance: prevents duplicate drag and drop subscriptions on repeated Show, and
      // records the highlight color before any tween has changed it.
      if (!_isInitialized)
      {
        _isInitialized = true;

        draggableWidget.onDragStart += OnBeginDrag;
        draggableWidget.onDragged += OnDrag;
        draggableWidget.onDragEnd += OnEndDrag;
        draggableWidget.onDropped += OnDrop;

        _originalSelectedColor = selectedEffect.color;
      }

      // The highlight starts hidden; the selection tweens turn it on and off.
      selectedEffect.gameObject.SetActive(false);

      Refresh();
    }

    public void Refresh()
    {
      if (model != null)
      {
        SkillStaticModel skillModel = _gameStaticModel.GetSkill(model.templateId);

        icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(skillModel.icon + "_3x");
        // Card art and the plus icon need different sizes on the same image.
        icon.rectTransform.sizeDelta = new Vector2(177f, 258f);

        int rarity = model.staticModel.rarity;
        frame.sprite = _assetProvider.ProvideResourceByName<Sprite>(_rarityFrames[rarity]);
        frame.color = Color.white;
      }
      else
      {
        icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_plus_arsenal");
        icon.rectTransform.sizeDelta = new Vector2(60f, 64f);
        frame.sprite = _assetProvider.ProvideResourceByName<Sprite>("selector_item_arsenal");
        frame.color = _emptyColor;
      }

      // Target of the hide tween: the same color with alpha 0.
      Color invisibleColor = _originalSelectedColor;
      invisibleColor.a = 0f;

      // New paused sequences are built on every Refresh and passed on with auto-kill off, so they
      // survive completion and can be played again. In the show sequence, the callback at time 0
      // activates the highlight and the joined tween fades it in over 0.1 s.
      Sequence showAnim = DOTween.Sequence();
      showAnim.AppendCallback(() => selectedEffect.gameObject.SetActive(true));
      showAnim.Join(selectedEffect.DOColor(_originalSelectedColor, TWEEN_DURATION));
      showAnim.Pause();
      showAnim.SetAutoKill(false);
      SetSelectedTween(showAnim);

      Sequence hideAnim = DOTween.Sequence();
      // Fades out over 0.1 s, then deactivates the highlight once it is invisible.
      hideAnim.Append(selectedEffect.DOColor(invisibleColor, TWEEN_DURATION));
      hideAnim.AppendCallback(() => selectedEffect.gameObject.SetActive(false));
      hideAnim.Pause();
      hideAnim.SetAutoKill(false);
      SetDeselectedTween(hideAnim);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// After re-enabling, the button shows as empty until a model is set again, and the click
    /// callback must also be set again; the drop callback is kept.
    /// </summary>
    private void OnDisable()
    {
      model = null;
      _clickCallback = null;
    }

    public void OnButtonClick()
    {
      SoundData.ClickSound(isBackButton, clickSound);
      uiButton.StartOnClickAnimations();
      if (_clickCallback != null)
      {
        _clickCallback(this);
      }
    }

    /// <summary>
    /// Nested canvas with overrideSorting one above _sortingOrder so the dragged slot draws above
    /// the others, with its own raycaster so it still receives events.
    /// </summary>
    private void CreateCanvas()
    {
      if (_canvas == null)
      {
        _canvas = gameObject.AddComponent<Canvas>();
        _graphicRaycaster = gameObject.AddComponent<GraphicRaycaster>();
        _canvas.overrideSorting = true;
        _canvas.sortingLayerName = "UI";
        _canvas.sortingOrder = _sortingOrder + 1;
      }
    }

    private void DestroyCanvas()
    {
      if (_canvas != null)
      {
        Destroy(_graphicRaycaster);
        _graphicRaycaster = null;
        Destroy(_canvas);
        _canvas = null;
      }
    }

    private void OnBeginDrag(UnityEngine.EventSystems.PointerEventData data)
    {
      // Disabling the button keeps the release after a drag from counting as a click. Unlike the
      // card widget, a drag in any direction moves the slot.
      button.enabled = false;
      CreateCanvas();
    }

    private void OnDrag(UnityEngine.EventSystems.PointerEventData data)
    {
      draggableWidget.rectTransform.anchoredPosition += draggableWidget.deltaMovement;
    }

    private void OnEndDrag(UnityEngine.EventSystems.PointerEventData data)
    {
      button.enabled = true;
      // Always snaps back to anchored position zero; a successful move is reported only through
      // the drop target's callback.
      draggableWidget.rectTransform.anchoredPosition = Vector2.zero;
      DestroyCanvas();
    }

    private void OnDrop(UnityEngine.EventSystems.PointerEventData data)
    {
      // The source component is looked up on the parent of the dragged object. A loadout button is
      // checked first, then a card widget, and any other source is ignored. The model passed may
      // be null for an empty slot or a locked card.
      var source = data.pointerDrag.transform.parent;
      var sourceArsenalButton = source.GetComponent<ArsenalLoadoutButton>();
      if (sourceArsenalButton != null)
      {
        if (_dropCallback != null)
        {
          _dropCallback(this, sourceArsenalButton.model);
        }
      }
      else
      {
        var sourceArsenalWidget = source.GetComponent<ArsenalCardWidget>();
        if (sourceArsenalWidget != null)
        {
          if (_dropCallback != null)
          {
            _dropCallback(this, sourceArsenalWidget.model);
          }
        }
      }
    }
  }
}
