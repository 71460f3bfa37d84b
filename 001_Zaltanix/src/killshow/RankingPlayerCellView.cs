/*
 * Renders one row of the global ranking inside an EnhancedScroller. The scroller sets dataIndex,
 * model, matchmaking model and callback, then calls Show. Show writes position, nick, level, elo
 * and arena icon, and colours the local player's frame differently. Colours and the nick format
 * are read from ColorLibrary once and kept in static fields shared by all cells. OnDisable drops
 * the model and callbacks so a recycled cell keeps nothing from its last row.
 */
namespace zaltanix.killshow
{
	using Zaltanix.Core.Game.AssetsProviders;
	using Zaltanix.Core.Game.Utils;
	using Zaltanix.Core.Game.Utils.ExtensionMethods;
	using zaltanix.corebase.user;
	using DG.Tweening;
	using EnhancedUI.EnhancedScroller;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Zenject;

	public class RankingPlayerCellView : MonoBehaviour, IEnhancedScrollerCellView
	{
		public delegate void OnRankingPlayerCellViewClick(RankingPlayerCellView cellView);
		
		public Image               frame;
		public TextMeshProUGUI     positionLabel;
		public TextMeshProUGUI     positionDeltaLabel;
		public Image               positionDeltaIcon;
		public GameObject          positionDeltaWidget;
		public Image               avatarIcon;
		public Text                playerNameLabel;
		public TextMeshProUGUI     levelLabel;
		public Image               eloRankIcon;
		public TextMeshProUGUI     eloLabel;
		
		[Inject] private IAssetProvider       _assetProvider;
		[Inject] private ColorLibrary  _colorLibrary;
		[Inject] private UserController _userController;
		[Inject] private GameStaticModel      _gameStaticModel;

		/// <summary>
		/// These statics are filled by the first Show of any cell, and later cells skip the lookup.
		/// </summary>
		private static Color  _frameDefaultColor;
		private static Color  _frameLocalColor;
		private static Color  _nickGreyDarkBackgroundColor;
		private static string _nickGreyFormat;
		private static bool   _isStaticInitialized;

		public string           cellIdentifier { get; set; }
		public int              cellIndex      { get; set; }
		public int              dataIndex      { get; set; }
		public bool             active         { get; set; }
		/// <summary>
		/// The scroller sets this once the pooled view has had its dependencies injected.
		/// </summary>
		public bool             isInjected     { get; set; }
		public PlayerRankingItemModel          model { get; private set; }

        private MatchmakingStaticModel                  _matchmakingStaticModel;
        private OnRankingPlayerCellViewClick            _clickCallback;
        
		public void SetClickCallback(OnRankingPlayerCellViewClick clickCallback)
		{
			_clickCallback = clickCallback;
		}

		public void SetModel(PlayerRankingItemModel newModel)
		{
			model = newModel;
		}

		public void SetMatchmakingStaticModel(MatchmakingStaticModel newMatchmakingStaticModel)
		{
			_matchmakingStaticModel = newMatchmakingStaticModel;
		}

		public void Show()
		{
			gameObject.SetActive(true);

			if (!_isStaticInitialized) {
				_isStaticInitialized           = true;
				_frameDefaultColor             = _colorLibrary.GetAssociatedColor("rankingPlayerCellViewDefault");
				_frameLocalColor               = _colorLibrary.GetAssociatedColor("rankingPlayerCellViewLocal");
				_nickGreyDarkBackgroundColor   = _colorLibrary.GetAssociatedColor("nickGreyDarkBackground");
				// {0} takes the nick and {1} takes the tag after '#', which is wrapped in a
				// rich-text colour tag using the grey's hex value.
				_nickGreyFormat                = "{0}<color=#" + Tools.ColorToHex(_nickGreyDarkBackgroundColor) + ">#{1}</color>";
			}

			// Positions are one-based, so dataIndex 0 shows as 1.
			positionLabel.text = (dataIndex + 1).ToDotSeparated();
			
			// The nick must contain '#'. "name#1234" splits into "name" and "1234" for the two
			// placeholders.
			string[] nameParts = model.nick.Split('#');
			playerNameLabel.text = string.Format(_nickGreyFormat, nameParts[0], nameParts[1]);
			// The label adds one to model.level, so a level of 4 shows as 5.
			levelLabel.text      = (model.level + 1).ToString();

			int       elo = model.ranking_score;
			eloLabel.text = elo.ToDotSeparated();
			
			// The rank icon uses the arena whose elo band holds this player's ranking score, in
			// its "_small" variant.
			ArenaStaticModel arenaStaticModel = _gameStaticModel.GetArenaByElo(elo);
			eloRankIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(arenaStaticModel.icon + "_small");

			// Only the row whose id matches the local user's model gets the local frame colour.
			if (model.Id == _userController.View.Model.Id)
				frame.color = _frameLocalColor;
			else 
				frame.color = _frameDefaultColor;
			
			// The position-change widget is always hidden here.
			positionDeltaWidget.SetActive(false);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void RefreshCellView()
		{
			// no-op	
		}

		private void OnDisable()
		{
			model = null;
			_clickCallback = null;
			_matchmakingStaticModel = null;
		}

		public void OnButtonClick()
		{
			_clickCallback?.Invoke(this);
		}
	}
}
