/*
 * Acts as the EnhancedScroller delegate for a strip of arena reward cells. Show lists every arena
 * in Arenas order, finds the player's current arena from their Elo, reloads the scroller and jumps
 * to that arena's cell. Each cell view is injected once, then given its arena, the current arena
 * and the click callback before being shown. Hide clears the callback, so SetClickCallback has to
 * be called again before the next Show.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using zaltanix.corebase.user;
using zaltanix.injection;

namespace zaltanix.killshow
{
  public class ArenaRewardInfoWidgetsScroller : MonoBehaviour, IEnhancedScrollerDelegate
  {
    #region Components
    public EnhancedScroller enhancedScroller;
    public ArenaRewardInfoWidget cellViewPrefab;
    #endregion

    #region Injections
    [Inject] private GameStaticModel _gameStaticModel;
    [Inject(Id = "localplayer")] private UserModel _userModel;
    #endregion

    #region Vars
    private List<ArenaStaticModel> _arenaStaticModels;
    private int _numberOfRows;

    private ArenaStaticModel _currentArenaStaticModel;

    private ArenaRewardInfoWidget.OnArenaRewardInfoWidgetClick _clickCallback;
    #endregion

    public void SetClickCallback(ArenaRewardInfoWidget.OnArenaRewardInfoWidgetClick clickCallback)
    {
      _clickCallback = clickCallback;
    }

    public void Show()
    {
      gameObject.SetActive(true);
      enhancedScroller.Delegate = this;

      // The list is created on the first Show, sized to the arena count, and reused on later
      // calls.
      if (_arenaStaticModels == null)
      {
        _arenaStaticModels = new List<ArenaStaticModel>(_gameStaticModel.arenas.Count);
      }
      _arenaStaticModels.Clear();
      
      int userElo = _userModel.elo.Value;
      _currentArenaStaticModel = _gameStaticModel.GetArenaByElo(userElo);

      int indexForJumpToDataCell = 0;
      int indexCounter = 0;
      // Arenas keep their listed order, so the index found here is also the cell index to jump to.
      foreach (string arenaID in _gameStaticModel.Arenas)
      {
        ArenaStaticModel arenaStaticModel = (ArenaStaticModel)_gameStaticModel.GetArena(arenaID);
        if (arenaStaticModel == _currentArenaStaticModel)
        {
          indexForJumpToDataCell = indexCounter;
        }
        _arenaStaticModels.Add(arenaStaticModel);
        indexCounter += 1;
      }

      _numberOfRows = _arenaStaticModels.Count;

      // Reloading first lets the scroller learn the new cell count before jumping to a cell.
      enhancedScroller.ReloadData();
      enhancedScroller.JumpToDataCellIndex(indexForJumpToDataCell);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
      
      _arenaStaticModels.Clear();
      _currentArenaStaticModel = null;
      _clickCallback = null;
    }

    #region Implementation of IEnhancedScrollerDelegate
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
      return _numberOfRows;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
      // Every cell uses the same size, 168 units along the scroll axis.
      const float WIDGET_WIDTH = 168;
      return WIDGET_WIDTH;
    }

    public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
      ArenaRewardInfoWidget cellView = (ArenaRewardInfoWidget)scroller.GetCellView(cellViewPrefab);

      // Pooled cell views are injected only once; the isInjected flag skips injection when a view
      // is reused.
      if (!cellView.isInjected && InjectionSystem.Zenject != null)
      {
        InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
        cellView.isInjected = true;
      }
      
      cellView.name = "Cell " + dataIndex.ToString();
      cellView.dataIndex = dataIndex;
      cellView.cellIndex = cellIndex;

      if (dataIndex < _arenaStaticModels.Count)
      {
        ArenaStaticModel arenaStaticModel = _arenaStaticModels[dataIndex];
        cellView.SetStaticModel(arenaStaticModel);
        cellView.SetCurrentArenaStaticModel(_currentArenaStaticModel);
      }
      else
      {
        cellView.SetStaticModel(null);
        cellView.SetCurrentArenaStaticModel(_currentArenaStaticModel);
      }

      // Set on every request because the widget's own Hide clears its callback.
      cellView.SetClickCallback(_clickCallback);
      cellView.Show();

      return cellView;
    }
    #endregion
  }
}
