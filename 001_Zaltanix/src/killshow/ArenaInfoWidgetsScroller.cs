/*
 * Feeds the arena list to an EnhancedScroller as its delegate and mirrors the snapped cell in a
 * row of pagination toggles. Show collects arenas in Arenas order, reverses them so the last comes
 * first, and jumps to the player's current arena, which is found from their Elo. Update turns
 * snapping off while the mouse button is held, on at release, and off again once the snap tween
 * time has passed; a change in the snapped index updates the toggles. Each cell is injected once,
 * then given its arena and the current arena before its Show runs.
 */
using System;
using zaltanix.corebase.user;
using zaltanix.injection;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
  public class ArenaInfoWidgetsScroller : MonoBehaviour, IEnhancedScrollerDelegate
  {
    #region Components
    public EnhancedScroller enhancedScroller;
    public ArenaInfoWidget cellViewPrefab;
    public Toggle[] paginationBullets;
    #endregion

    #region Injections
    [Inject] private GameStaticModel _gameStaticModel;
    [Inject(Id = "localplayer")] private UserModel _userModel;
    #endregion
    
    #region Vars
    private List<ArenaStaticModel> _arenaStaticModels;
    private int _numberOfRows;
    private int _snapDataIndex;

    /// <summary>
    /// Guards the one-time list creation and toggle listener setup, since Show can run many times.
    /// </summary>
    private bool _isInitialized;

    private ArenaStaticModel _currentArenaStaticModel;

    /// <summary>
    /// Time.time when snapping was last enabled; Update turns snapping off once snapTweenTime has
    /// passed since then.
    /// </summary>
    private float timeSnapping;
    #endregion

    #region Events functions
    private void Update()
    {
      if (Input.GetMouseButtonDown(0))
      {
        EnableSnapping(false);
      }
      else if (Input.GetMouseButtonUp(0))
      {
        EnableSnapping(true);
      }

      // Limits snapping to the window right after release. With snapTweenTime 0.3, snapping stays
      // on for 0.3 seconds after the button comes up.
      if (Time.time - timeSnapping > enhancedScroller.snapTweenTime)
      {
        EnableSnapping(false);
      }

      // _snapDataIndex holds the last index drawn, so the toggles are only rewritten when the
      // snapped cell changes.
      if (_snapDataIndex != enhancedScroller.snapDataIndex)
      {
        ChangeBulletsInfo(enhancedScroller.snapDataIndex);
      }
    }
    #endregion

    public void Show()
    {
      gameObject.SetActive(true);
      enhancedScroller.Delegate = this;

      if (!_isInitialized)
      {
        _arenaStaticModels = new List<ArenaStaticModel>(_gameStaticModel.arenas.Count);
        _isInitialized = true;

        for (int i = 0; i < paginationBullets.Length; i++)
        {
          Toggle toggle = paginationBullets[i];
          // Each listener resizes its own toggle to the large size when selected and the small
          // size otherwise, using the sizes held on PromoGalleryWidget.
          toggle.onValueChanged.AddListener(isSelected =>
          {
            RectTransform toggleRectTransform = toggle.GetComponent<RectTransform>();
            if (isSelected)
            {
              toggleRectTransform.sizeDelta = PromoGalleryWidget.largeToggleSize;
            }
            else
            {
              toggleRectTransform.sizeDelta = PromoGalleryWidget.smallToggleSize;
            }
          });
          toggle.GetComponent<RectTransform>().sizeDelta = PromoGalleryWidget.smallToggleSize;
          toggle.isOn = false;
        }
        
        // The first bullet starts selected and large, after all the others were reset to small and
        // off.
        paginationBullets[0].GetComponent<RectTransform>().sizeDelta = PromoGalleryWidget.largeToggleSize;
        paginationBullets[0].isOn = true;
      }
      _arenaStaticModels.Clear();
      int userElo = _userModel.elo.Value;
      _currentArenaStaticModel = _gameStaticModel.GetArenaByElo(userElo);

      int indexForJumpToDataCell = 0;
      int indexCounter = 0;
      // The current arena's position is found by reference match while ids are walked in Arenas
      // order.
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
      // Reversing the list mirrors the remembered position. With 5 arenas and the current one at
      // 1, the jump target becomes 5 - 1 - 1 = 3.
      _arenaStaticModels.Reverse();

      indexForJumpToDataCell = _numberOfRows - indexForJumpToDataCell - 1;

      // One bullet is shown per arena and the rest are hidden, so paginationBullets must hold at
      // least as many entries as there are arenas.
      for (int i = 0; i < _numberOfRows; i++)
      {
        Toggle toggle = paginationBullets[i];
        toggle.gameObject.SetActive(true);
      }
      
      for (int i = _numberOfRows; i < paginationBullets.Length; i++)
      {
        Toggle toggle = paginationBullets[i];
        toggle.gameObject.SetActive(false);
      }
      
      // Reloading first lets the scroller learn the new cell count before jumping to a cell.
      enhancedScroller.ReloadData();
      enhancedScroller.JumpToDataCellIndex(indexForJumpToDataCell);
      ChangeBulletsInfo(enhancedScroller.snapDataIndex);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
      
      // The list is created by the first Show, so Hide relies on Show having run once.
      _arenaStaticModels.Clear();
      _currentArenaStaticModel = null;
    }
    
    #region Implementation of IEnhancedScrollerDelegate
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
      return _numberOfRows;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
      // Every arena cell uses the same size, 980 units along the scroll axis.
      const float ARENA_CELL_HEIGHT = 980;
      return ARENA_CELL_HEIGHT;
    }

    public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
      ArenaInfoWidget cellView = (ArenaInfoWidget)scroller.GetCellView(cellViewPrefab);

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

      cellView.Show();

      return cellView;
    }
    #endregion

    /// <summary>
    /// Enabling snapping stamps the time that Update's timeout check measures from.
    /// </summary>
    private void EnableSnapping(bool enabled)
    {
      if (enabled)
      {
        timeSnapping = Time.time;
      }
      enhancedScroller.snapping = enabled;
    }

    /// <summary>
    /// Stores the index for Update's change check and turns on only the matching toggle; the
    /// listeners attached in Show then resize every toggle.
    /// </summary>
    private void ChangeBulletsInfo(int index)
    {
      _snapDataIndex = index;

      for (int i = 0; i < paginationBullets.Length; i++)
      {
        Toggle toggle = paginationBullets[i];
        toggle.isOn = index == i;
      }
    }
  }
}
