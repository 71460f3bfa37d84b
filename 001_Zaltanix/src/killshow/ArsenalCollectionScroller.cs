/*
 * Feeds an EnhancedScroller with rows of arsenal cards: owned cards first, then catalogue cards
 * the player does not own. Both lists skip test cards and, unless the filter is None, cards of
 * another arsenal type. Show rebuilds the two lists and the row count, then reloads the scroller,
 * which calls back GetNumberOfCells and GetCellView. GetCellView maps each row slot to an owned
 * card, a locked static card or an empty slot. The callback, sorting order and filter must be set
 * before Show to reach the cells.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Zenject;

namespace zaltanix.killshow
{
  public class ArsenalCollectionScroller : UnityEngine.MonoBehaviour, IEnhancedScrollerDelegate
  {
    public EnhancedScroller enhancedScroller;
    public ArsenalRowCellView cellViewPrefab;

    [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
    [Inject] private GameStaticModel _gameStaticModel;

    /// <summary>
    /// Filter applied in Show; None shows every type.
    /// </summary>
    public CardStaticModel.EArsenalType arsenalType { get; private set; }

    private List<CardModel> _cardModels;
    private List<CardStaticModel> _cardStaticModels;
    /// <summary>
    /// Scratch set reused across Show calls. It holds owned template ids only while Show runs, so
    /// owned cards are not listed again as locked ones.
    /// </summary>
    private HashSet<string> _usedCardTemplateIds = new HashSet<string>();
    private int _numberOfRows;
    private int _sortingOrder;
    private ArsenalCardWidget.OnCardWidgetClick _clickCallback;

    public void SetClickCallback(ArsenalCardWidget.OnCardWidgetClick clickCallback)
    {
      _clickCallback = clickCallback;
    }

    public void SetSortingOrder(int sortingOrder)
    {
      _sortingOrder = sortingOrder;
    }

    public void SetArsenalTypeFilter(CardStaticModel.EArsenalType newArsenalType)
    {
      arsenalType = newArsenalType;
    }

    public void Show()
    {
      gameObject.SetActive(true);
      enhancedScroller.Delegate = this;

      // The lists are created on the first Show, with capacities from the owned count and the
      // remaining catalogue count clamped at 0; later calls clear and reuse them.
      if (_cardModels == null)
      {
        _cardModels = new List<CardModel>(_gameDynamicModel.cards.Count);
        _cardStaticModels = new List<CardStaticModel>(System.Math.Max(0, _gameStaticModel.arsenal.Count - _gameDynamicModel.cards.Count));
      }
      _cardModels.Clear();
      _cardStaticModels.Clear();

      foreach (CardModel card in _gameDynamicModel.cardWarehouse)
      {
        if (card.staticModel.is_test || (arsenalType != CardStaticModel.EArsenalType.None && card.staticModel.type != arsenalType))
        {
          continue;
        }
        _cardModels.Add(card);
        _usedCardTemplateIds.Add(card.templateId);
      }

      foreach (string cardTemplateId in _gameStaticModel.Arsenal)
      {
        if (_usedCardTemplateIds.Contains(cardTemplateId))
        {
          continue;
        }
        CardStaticModel staticCard = _gameStaticModel.GetArsenalCard(cardTemplateId);
        if (staticCard.is_test || (arsenalType != CardStaticModel.EArsenalType.None && staticCard.type != arsenalType))
        {
          continue;
        }
        _cardStaticModels.Add(staticCard);
      }
      _usedCardTemplateIds.Clear();

      // Ceiling division by the number of widgets per row. Example: 5 owned plus 2 locked cards
      // with 3 widgets per row gives (7 + 2) / 3 = 3 rows, the last holding one card and two empty
      // slots.
      _numberOfRows = (_cardModels.Count + _cardStaticModels.Count + cellViewPrefab.cardWidgets.Length - 1) / cellViewPrefab.cardWidgets.Length;
      enhancedScroller.ReloadData();
    }

    /// <summary>
    /// Show must have run at least once before Hide, since the lists are created there.
    /// </summary>
    public void Hide()
    {
      gameObject.SetActive(false);
      _cardModels.Clear();
      _cardStaticModels.Clear();
    }

    #region EnhancedScroller

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
      return _numberOfRows;
    }

    /// <summary>
    /// Every row has the same fixed height.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
      return 291.3f;
    }

    public EnhancedUI.EnhancedScroller.IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
      // Views are pooled by the scroller, so this view may still hold cards and settings from
      // another row.
      var cellView = (ArsenalRowCellView) scroller.GetCellView(cellViewPrefab);

      // Each pooled view is injected once, and only if the injection container exists.
      if (!cellView.isInjected && zaltanix.injection.InjectionSystem.Zenject != null)
      {
        zaltanix.injection.InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
        cellView.isInjected = true;
      }

      cellView.name = "Cell " + dataIndex;
      cellView.dataIndex = dataIndex;
      cellView.cellIndex = cellIndex;
      cellView.SetClickCallback(_clickCallback);
      cellView.SetSortingOrder(_sortingOrder);
      cellView.SetScrollRect(this.enhancedScroller.ScrollRect);

      cellView.DisableDrag();

      for (int i = 0; i < cellView.cardWidgets.Length; ++i)
      {
        // Flat index across both lists. Example: with 3 slots per row, dataIndex 2 and slot 1 give
        // 7; with 5 owned cards this becomes locked index 2; past both lists the slot gets null.
        int index = dataIndex * cellViewPrefab.cardWidgets.Length + i;
        if (index < _cardModels.Count)
        {
          CardModel model = _cardModels[index];
          cellView.SetCardModel(i, model);
        }
        else
        {
          index -= _cardModels.Count;
          if (index < _cardStaticModels.Count)
          {
            CardStaticModel model = _cardStaticModels[index];
            cellView.SetCardStaticModel(i, model);
          }
          else
          {
            cellView.SetCardStaticModel(i, null);
          }
        }
      }

      return cellView;
    }
    #endregion
  }
}
