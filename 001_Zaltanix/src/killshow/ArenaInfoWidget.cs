/*
 * Draws one arena as a cell in an EnhancedScroller list. The scroller sets the arena and the
 * player's current arena, then Show fills in the name, minimum Elo, icon and unlock entries. An
 * arena counts as unlocked when its min_elo is at or below the current arena's, and that tints the
 * icon and every unlock entry. Arsenal cards fill the unlock widgets first, then characters, and
 * any leftover widgets are hidden. Disabling the object runs Hide, which clears both models, so
 * they must be set again before each Show.
 */
using zaltanix.corebase.user;
using zaltanix.injection;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
  public class ArenaInfoWidget : MonoBehaviour, IEnhancedScrollerCellView
  {
    #region Components
    public GameObject currentArenaTitleObject;
    public TextMeshProUGUI nameLabel;
    public TextMeshProUGUI requiredEloLabel;
    public Transform currentArenaBaseTransform;
    public Image icon;
    public GridLayoutGroup unlocksLayout;
    public UnlockArsenalWidget[] unlockArsenalWidgets;
    #endregion

    #region Injections
    [Inject] private IAssetProvider _assetProvider;
    [Inject] private GameStaticModel _gameStaticModel;
    [Inject] private ColorLibrary _colorLibrary;
    #endregion
    
    #region Outlets
    public ArenaStaticModel staticModel { get; private set; }
    #endregion

    #region Consts
    private const float ROTATION_SPEED = 5f;
    #endregion

    #region Statics
    /// <summary>
    /// Shared by all instances: the first Show of any instance reads it from the color library, and
    /// later calls reuse it.
    /// </summary>
    private static Color _arenaInfoWidgetLockedColor;
    private static bool _isStaticInitialized;
    #endregion
    
    #region Vars
    private ArenaStaticModel _currentArenaStaticModel;
    #endregion

    #region Implementation of IEnhancedScrollerCellView
    public string cellIdentifier { get; set; }
    public int cellIndex { get; set; }
    public int dataIndex { get; set; }
    public bool active { get; set; }
    public bool isInjected { get; set; }
    #endregion

    #region Events functions
    /// <summary>
    /// Runs whenever the cell goes inactive, so a deactivated cell never keeps stale arena
    /// references.
    /// </summary>
    private void OnDisable()
    {
      Hide();
    }

    private void Update()
    {
      // Spins the current-arena base about its Z axis at 5 degrees per second, independent of
      // frame rate.
      currentArenaBaseTransform.Rotate(Vector3.forward * (ROTATION_SPEED * Time.deltaTime));
    }
    #endregion
    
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
        _arenaInfoWidgetLockedColor = _colorLibrary.GetAssociatedColor("arenaInfoWidgetLocked");
      }

      nameLabel.text = Language.Get(staticModel.id, "ARENAS");
      requiredEloLabel.text = staticModel.min_elo.ToDotSeparated()+"+";
      
      // Looks up the sprite by the arena's icon name plus "_large"; SetNativeSize then resizes the
      // Image to that sprite.
      icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(staticModel.icon+"_large");
      icon.SetNativeSize();

      int arsenalCount = 0;
      int charactersCount = 0;
      // A null arsenal or character array counts as zero entries.
      if (staticModel.arsenal != null)
      {
        arsenalCount = staticModel.arsenal.Length;
      }
      if (staticModel.characters != null)
      {
        charactersCount = staticModel.characters.Length;
      }
      
      // This is a reference comparison: the title and rotating base appear only on the cell whose
      // model is the same object as the current arena.
      if(staticModel != _currentArenaStaticModel)
      {
        currentArenaTitleObject.SetActive(false);
        currentArenaBaseTransform.gameObject.SetActive(false);
      }
      else
      {
        currentArenaTitleObject.SetActive(true);
        currentArenaBaseTransform.gameObject.SetActive(true);
      }

      // Requires a current arena. Example: if the current arena's min_elo is 1200, an arena
      // needing 800 is unlocked and one needing 1500 is locked.
      bool unlocked = staticModel.min_elo <= _currentArenaStaticModel.min_elo;

      if (unlocked)
      {
        icon.color = Color.white;
      }
      else
      {
        icon.color = _arenaInfoWidgetLockedColor;
      }
      
      // Advances only for ids that resolve to a model, so skipped ids leave no gaps. Cards plus
      // characters must fit in unlockArsenalWidgets.
      int currentUnlockIndex = 0;
      for (int i = 0; i < arsenalCount; i++)
      {
        string arsenalID = staticModel.arsenal[i];
        CardStaticModel cardStaticModel = _gameStaticModel.GetArsenalCard(arsenalID);

        if (cardStaticModel == null)
        {
          continue;
        }
        
        UnlockArsenalWidget unlockArsenalWidget = unlockArsenalWidgets[currentUnlockIndex];
        // Clearing the character first keeps a reused widget from carrying a character left over
        // from an earlier arena.
        unlockArsenalWidget.SetCharacterStaticModel(null);
        unlockArsenalWidget.SetCardStaticModel(cardStaticModel);
        unlockArsenalWidget.SetIsUnlocked(unlocked);
        unlockArsenalWidget.Show();
        currentUnlockIndex++;
      }

      for (int i = 0; i < charactersCount; i++)
      {
        string characterID = staticModel.characters[i];
        CharacterStaticModel characterStaticModel = (CharacterStaticModel)_gameStaticModel.GetCharacter(characterID);

        if (characterStaticModel == null)
        {
          continue;
        }

        UnlockArsenalWidget unlockArsenalWidget = unlockArsenalWidgets[currentUnlockIndex];
        // Clearing the card first keeps a reused widget from carrying a card left over from an
        // earlier arena.
        unlockArsenalWidget.SetCardStaticModel(null);
        unlockArsenalWidget.SetCharacterStaticModel(characterStaticModel);
        unlockArsenalWidget.SetIsUnlocked(unlocked);
        unlockArsenalWidget.Show();
        currentUnlockIndex++;
      }

      // Hides every widget after the last one filled above.
      for (int i = currentUnlockIndex; i < unlockArsenalWidgets.Length; i++)
      {
        UnlockArsenalWidget unlockArsenalWidget = unlockArsenalWidgets[i];
        unlockArsenalWidget.Hide();
      }
    }

    public void Hide()
    {
      staticModel = null;
      _currentArenaStaticModel = null;
      
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Left empty; the cell's content is redrawn by Show each time the scroller hands it out.
    /// </summary>
    public void RefreshCellView()
    {
      
    }
  }
}
