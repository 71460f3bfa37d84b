/*
 * Feeds the global player ranking to an EnhancedScroller as its delegate. Show registers this
 * object and then reloads either at once or after a ranking refresh. Reload reads the "GLOBAL"
 * ranking and reloads the scroller from the start. GetCellView sets up each recycled
 * RankingPlayerCellView and passes on the matchmaking model and click callback stored here.
 */
namespace zaltanix.killshow
{
	using zaltanix.corebase.user;
	using zaltanix.injection;
	using DG.Tweening;
	using EnhancedUI.EnhancedScroller;
	using UnityEngine;
	using Zenject;

	public class RankingPlayersScroller : MonoBehaviour, IEnhancedScrollerDelegate
	{
		public EnhancedScroller           enhancedScroller;
		public RankingPlayerCellView      cellViewPrefab;
		
		[Inject] private PlayerRankingController _rankingController;
		
		private PlayerRankingModel               _rankingModel;
		private RankingPlayerCellView.OnRankingPlayerCellViewClick _clickCallback;
		private MatchmakingStaticModel           _matchmakingStaticModel;

		public void SetMatchmakingStaticModel(MatchmakingStaticModel newMatchmakingStaticModel)
		{
			_matchmakingStaticModel = newMatchmakingStaticModel;
		}

		public void SetClickCallback(RankingPlayerCellView.OnRankingPlayerCellViewClick clickCallback)
		{
			_clickCallback = clickCallback;
		}

		public void Show()
		{
			gameObject.SetActive(true);
			
			enhancedScroller.Delegate = this;
			// A ranking never received or older than its expiry is asked for again, and shown
			// when it comes.
			if (_rankingController.IsRankingExpired("GLOBAL"))
			{
				_rankingController.RefreshRanking("GLOBAL", Reload, null);
			}
			else
			{
				Reload();
			}
		}

		private void Reload()
		{
			_rankingModel             = (PlayerRankingModel) _rankingController.GetRanking("GLOBAL");
			// Passing 0 puts the scroll position back at the start.
			enhancedScroller.ReloadData(0);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
			// GetNumberOfCells reads this model, so the scroller may query only after a Reload.
			_rankingModel = null;
		}

		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return _rankingModel.ranking.Count;
		}

		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			// Every row is 75 units tall.
			return 75;
		}

		public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			// The scroller returns either a recycled instance of the prefab or a new one.
			RankingPlayerCellView cellView = (RankingPlayerCellView) scroller.GetCellView(cellViewPrefab);
			
			// Injection runs once per instance and is skipped while the Zenject container is null;
			// the flag prevents repeats when a view is recycled.
			if (!cellView.isInjected && InjectionSystem.Zenject != null)
			{
				InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
				cellView.isInjected = true;
			}
			
			// The name makes each row identifiable by its data index in the hierarchy.
			cellView.name      = "Cell " + dataIndex;
			cellView.dataIndex = dataIndex;
			cellView.cellIndex = cellIndex;

			var model = _rankingModel.GetPlayerRankingItem(dataIndex);

			cellView.SetMatchmakingStaticModel(_matchmakingStaticModel);
			cellView.SetModel(model);
			cellView.SetClickCallback(_clickCallback);
			cellView.Show();
			
			return cellView;
		}
	}
}
