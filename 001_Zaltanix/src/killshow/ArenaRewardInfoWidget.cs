/*
 * Draws one arena as a radio-button cell in an EnhancedScroller: name, minimum Elo, large icon,
 * plus a caption and colors marking whether it is the player's current arena. On its first Show
 * the widget builds two paused, reusable DOTween sequences that show or hide the selector object.
 * It hands them to the RadioButton base as its select and deselect tweens. The current arena's
 * cell fires the click callback as it is shown, the same path a click takes, while other cells
 * deselect themselves. Hide, also run from OnDisable, clears the models and the callback.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using zaltanix.corebase.user;
using zaltanix.killshow.sound;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.killshow
{
  public class ArenaRewardInfoWidget : RadioButton, IEnhancedScrollerCellView
  {
    #region Components
    public Image frame;
    public GameObject selectorObject;
    public TextMeshProUGUI featureLabel;
    public TextMeshProUGUI requiredEloLabel;
    #endregion

    #region Unity Events
    /// <summary>
    /// The widget passes itself, so the listener can read staticModel from the clicked entry.
    /// </summary>
    public delegate void OnArenaRewardInfoWidgetClick(ArenaRewardInfoWidget widget);
    #endregion

    #region Injections
    [Inject] private IAssetProvider _assetProvider;
    [Inject] private GameStaticModel _gameStaticModel;
    [Inject] private ColorLibrary _colorLibrary;
    #endregion

    #region Outlets
    public ArenaStaticModel staticModel { get; private set; }
    #endregion

    #region Statics
    /// <summary>
    /// The four colors are shared by all instances and are read from the color library once, by the
    /// first Show of any instance.
    /// </summary>
    private static Color _arenaRewardInfoWidgetFrameDefaultColor;
    private static Color _arenaRewardInfoWidgetFrameCurrentColor;
    private static Color _arenaRewardInfoWidgetFeatureDefaultColor;
    private static Color _arenaRewardInfoWidgetFeatureCurrentColor;
    private static bool _isStaticInitialized;
    #endregion

    #region Vars
    private ArenaStaticModel _currentArenaStaticModel;
    private OnArenaRewardInfoWidgetClick _clickCallback;
    /// <summary>
    /// Per-instance flag, so each widget builds its own pair of selector tweens only once.
    /// </summary>
    private bool _isInitialized;

    #endregion

    #region Implementation of IEnhancedScrollerCellView
    public string cellIdentifier { get; set; }
    public int cellIndex { get; set; }
    public int dataIndex { get; set; }
    public bool active { get; set; }
    public bool isInjected { get; set; }
    #endregion

    #region Events functions
    private void OnDisable()
    {
      Hide();
    }
    #endregion

    public void SetClickCallback(OnArenaRewardInfoWidgetClick clickCallback)
    {
      _clickCallback = clickCallback;
    }

    public void SetStaticModel(ArenaStaticModel newStaticModel)
    {
      staticModel = newStaticModel;
    }

    public void SetCurrentArenaStaticModel(ArenaStaticModel newStaticModel)
    {
      _currentArenaStaticModel = newStaticModel;
    }

    public void Show()
    {
      gameObject.SetActive(true);

      if (!_isStaticInitialized)
      {
        _isStaticInitialized = true;
        _arenaRewardInfoWidgetFrameDefaultColor = _colorLibrary.GetAssociatedColor("arenaRewardInfoWidgetFrameDefault");
        _arenaRewardInfoWidgetFrameCurrentColor = _colorLibrary.GetAssociatedColor("arenaRewardInfoWidgetFrameCurrent");
        _arenaRewardInfoWidgetFeatureDefaultColor = _colorLibrary.GetAssociatedColor("arenaRewardInfoWidgetFeatureDefault");
        _arenaRewardInfoWidgetFeatureCurrentColor = _colorLibrary.GetAssociatedColor("arenaRewardInfoWidgetFeatureCurrent");
      }
      
      if (!_isInitialized)
      {
        _isInitialized = true;
        // Each sequence only runs a callback. Pausing it and turning off auto-kill let the base
        // class replay it on every select or deselect instead of it being destroyed after one run.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendCallback(() =>
        {
          selectorObject.SetActive(true);
        });
        sequence.Pause();
        sequence.SetAutoKill(false);
        SetSelectedTween(sequence);
        sequence = DOTween.Sequence();
        sequence.AppendCallback(() =>
        {
          selectorObject.SetActive(false);
        });
        sequence.Pause();
        sequence.SetAutoKill(false);
        SetDeselectedTween(sequence);
      }

      // label and icon are inherited from the RadioButton base.
      label.text = Language.Get(staticModel.id, "ARENAS");
      requiredEloLabel.text = staticModel.min_elo.ToDotSeparated()+"+";
      
      icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(staticModel.icon+"_large");
      icon.SetNativeSize();

      // This is a reference comparison with the current arena set by the scroller.
      if (staticModel != _currentArenaStaticModel)
      {
        featureLabel.text = Language.Get("BU_ARENA_REWARD_INFO_WIDGET_DEFAULT", "BUILDER");
        frame.color = _arenaRewardInfoWidgetFrameDefaultColor;
        featureLabel.color = _arenaRewardInfoWidgetFeatureDefaultColor;
        Deselect();
      }
      else
      {
        featureLabel.text = Language.Get("BU_ARENA_REWARD_INFO_WIDGET_CURRENT", "BUILDER");
        frame.color = _arenaRewardInfoWidgetFrameCurrentColor;
        featureLabel.color = _arenaRewardInfoWidgetFeatureCurrentColor;
        // The current arena's cell reports itself through the click callback, so it gets selected
        // as if clicked, but only when a callback is set.
        if (_clickCallback != null)
        {
          _clickCallback(this);
        }
      }
    }

    public void Hide()
    {
      staticModel = null;
      _currentArenaStaticModel = null;
      // Clearing the callback means a reused cell ignores clicks until the scroller sets the
      // callback again.
      _clickCallback = null;
      
      gameObject.SetActive(false);
    }

    public void RefreshCellView()
    {

    }

    /// <summary>
    /// Plays the click sound with the base's isBackButton and clickSound settings, then forwards
    /// the click to the callback when one is set.
    /// </summary>
    public void OnButtonClick()
    {
      SoundData.ClickSound(isBackButton, clickSound);
      if (_clickCallback != null)
      {
        _clickCallback(this);
      }
    }
  }
}
