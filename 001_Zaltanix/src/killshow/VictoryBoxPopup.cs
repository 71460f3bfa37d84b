/*
 * Shows the daily victory quest group as a row of markers, one per battle, with a reward marker at
 * each quest's goal value. OnInAnimationStart fills shared static text and colours once, looks up
 * the quest group and calls Refresh. Refresh draws template quests absent from the data as
 * claimed, then the data quests, colours markers up to the current battle count, hides the rest
 * and sizes the fill bar. Once the last goal is reached, a coroutine counts down to the group's
 * restart; the out-animation stops it and its finish drops the group.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Game.Warehouses;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.coreserver.controllers;

namespace zaltanix.killshow
{
	public class VictoryBoxPopup : KillShowBasicPopup
	{
		[Inject] ColorLibrary _colorLibrary;
		[Inject] QuestsGroupsWarehouse _questsGroupsWarehouse;
		[Inject] GameController _gameController;
		[Inject] ServerTimeController _serverTime;
		[Inject] GameStaticModel _gameStaticModel;
		[Inject] StatisticsWarehouse _statisticsWarehouse;

		const float BIG_MARKER_SIZE = 22f;
		const float SMALL_MARKER_SIZE = 17f;
		/// <summary>
		/// Statics are shared by every instance and set only on the first OnInAnimationStart,
		/// including the bar width read from that first instance.
		/// </summary>
		static string _singleBattleFormat;
		static string _multipleBattlesFormat;
		static Color _progressBarPendingColor;
		static Color _progressBarClaimedColor;
		static Color _progressMarkerPendingColor;
		static Color _progressMarkerClaimedColor;
		static float _originalProgressBarWidth;
		static bool _isStaticInitialized = false;
		
		public Image[] progressMarkerBars;
		public VictoryBoxProgressMarkerWidget[] markerWidgets;
		public VictoryBoxRewardInfoWidget[] rewardInfoWidgets;
		public TextMeshProUGUI timeLeftLabel;
		public RectTransform progressBar;
		private Coroutine _refreshTimeLeftCoroutine;
		private QuestGroup _questGroup;

		public void OnInAnimationStart()
		{
			// Init static
			if (!_isStaticInitialized)
			{
				_isStaticInitialized = true;

				_singleBattleFormat = Language.Get("BU_BATTLE_QUANTITY_SINGLE", "BUILDER");
				_multipleBattlesFormat = Language.Get("BU_BATTLE_QUANTITY_MULTIPLE", "BUILDER");
				_progressBarPendingColor = _colorLibrary.GetAssociatedColor("victoryBoxPopupProgressBarPending");
				_progressBarClaimedColor = _colorLibrary.GetAssociatedColor("victoryBoxPopupProgressBarClaimed");
				_progressMarkerPendingColor = _colorLibrary.GetAssociatedColor("victoryBoxPopupProgressMarkerPending");
				_progressMarkerClaimedColor = _colorLibrary.GetAssociatedColor("victoryBoxPopupProgressMarkerClaimed");
				_originalProgressBarWidth = progressBar.sizeDelta.x;
			}

			// Per-instance initialization
			_questGroup = _questsGroupsWarehouse.Find("DAILY_VICTORY");
			
			Refresh();
		}

		public void OnOutAnimationStart()
		{
			StopRefreshTimeLeft();
		}

		public void OnOutAnimationFinish()
		{
			_questGroup = null;
		}

		void Refresh()
		{
			StopRefreshTimeLeft();
			
			// Marker 0 is the starting point: big icon, no reward, empty battle text.
			InitMarkers(0, 0, null, true); // initialize reward box
			var currentStart = 0;
			// The first (template count − data count) template quests are drawn as claimed; e.g.
			// goals 1, 3, 5 with two data quests claim marker 1, and markers 2–3 and 4–5 go to the
			// data quests.
			var questLessQuantity = _questGroup.Template.quests.Length - _questGroup.Data.quests.Length;
			for (var i = 0; i < questLessQuantity; i++)
			{
				var templateQuestCode = _questGroup.Template.quests[i];
				var questStaticModel = _gameStaticModel.GetQuest(templateQuestCode);
				
				var dataEnd = currentStart;
				// Each quest's goal_value[0] is both its reward marker index and the end of its
				// marker range.
				currentStart = questStaticModel.goal_value[0];
				
				InitMarkers(dataEnd + 1, currentStart, questStaticModel, true);
			}

			// Set quests
			var currentAmount = 0;
			if (_questGroup.Data.quests != null && _questGroup.Data.quests.Length > 0)
			{
				var goalStartAmount = 0;
				var statisticCode = "PVP_PLAYED";
				for (var i = 0; i < _questGroup.Data.quests.Length; i++)
				{
					var dataQuestCode = _questGroup.Data.quests[i];
					var quest = _questGroup.Quests[dataQuestCode];
					// statisticCode and goalStartAmount are overwritten on each pass, so only the
					// last data quest's values are used below.
					statisticCode = quest.Template.goal_parameter[0];

					var previousEnd = currentStart;
					currentStart = quest.Template.goal_value[0];
					goalStartAmount = quest.Data.goal_start_amount[0];

					InitMarkers(previousEnd + 1, currentStart, quest.Template, false);
				}

				var statistic = _statisticsWarehouse.Find(statisticCode);
				if (statistic != null)
				{
					var intValue = statistic.Data.int_value;
					// Progress is battles since that quest's start amount, clamped to a valid
					// marker index: int_value 12 with start 10 gives 2.
					currentAmount = Mathf.Clamp((intValue - goalStartAmount), 0, markerWidgets.Length - 1);
				}
			}
			else
			{
				// With no data quests, every laid-out marker counts as reached.
				currentAmount = currentStart;
			}

			// Markers 0..currentAmount and the bars leading into them take claimed colours; the
			// rest up to currentStart take pending colours.
			SetMarkersClaim(0, currentAmount, true);
			SetMarkersClaim(currentAmount + 1, currentStart, false);

			// Hide unused markers
			for (var i = currentStart + 1; i < markerWidgets.Length; i++)
			{
				var markerWidget = markerWidgets[i];
				var rewardInfo = rewardInfoWidgets[i];

				markerWidget.Hide();
				rewardInfo.HideContainer();

				// Bar i−1 joins marker i−1 to marker i, so marker 0 has no bar.
				if (i > 0)
				{
					var progressBar = progressMarkerBars[i - 1];
					progressBar.gameObject.SetActive(false);
				}
			}

			if (currentAmount > 0)
			{
				var referenceMarkerWidget = markerWidgets[0];
				var referenceRectTransform = referenceMarkerWidget.GetComponent<RectTransform>();
				var currentMarkerWidget = markerWidgets[currentAmount];
				var currentRectTransform = currentMarkerWidget.GetComponent<RectTransform>();
				var parentRectTransform = progressBar.parent.GetComponent<RectTransform>();
				var referencePosition = UIUtil.WorldToCanvasPosition(DoozyUI.UIManager.GetUICamera, parentRectTransform, referenceRectTransform.position);
				var currentPosition = UIUtil.WorldToCanvasPosition(DoozyUI.UIManager.GetUICamera, parentRectTransform, currentRectTransform.position);
				// Width is the horizontal canvas distance from marker 0 to the current marker,
				// scaled by a fixed factor.
				var newBarWidth = (currentPosition.x - referencePosition.x) * 1.148f;
				
				this.progressBar.gameObject.SetActive(true);
				this.progressBar.sizeDelta = new Vector2(newBarWidth, this.progressBar.sizeDelta.y);
				// Shifts the centre by half the growth over the original width: original 100 and
				// new 300 gives x = 100.
				this.progressBar.anchoredPosition = new Vector2((newBarWidth - _originalProgressBarWidth) / 2, this.progressBar.anchoredPosition.y);

				var isLastFill = currentAmount >= currentStart;
				if (isLastFill)
				{
					timeLeftLabel.gameObject.SetActive(true);
					
					_refreshTimeLeftCoroutine = StartCoroutine(RefreshTimeLeft());
				}
				else
				{
					timeLeftLabel.gameObject.SetActive(false);	
				}
			}
			else
			{
				timeLeftLabel.gameObject.SetActive(false);
				progressBar.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Sets up markers startIndex..endIndex inclusive. Only the end marker is big and, when a
		/// quest model is given, shows that quest's reward with its claimed state. Battle text is
		/// empty at 0, uses the single format at 1 and the multiple format above 1, e.g. i = 3
		/// formats "3".
		/// </summary>
		private void InitMarkers(int startIndex, int endIndex, QuestStaticModel questStaticModel, bool isClaimed)
		{
			for (var i = startIndex; i <= endIndex; i++)
			{
				var markerWidget = markerWidgets[i];
				var rewardInfo = rewardInfoWidgets[i];

				if (i == endIndex)
				{
					markerWidget.SetIconSize(BIG_MARKER_SIZE);
					if (questStaticModel != null)
					{
						rewardInfo.SetModel(questStaticModel);
						rewardInfo.SetIsClaimed(isClaimed);
						rewardInfo.Show();
					}
					else
					{
						rewardInfo.HideContainer();
					}
				}
				else
				{
					markerWidget.SetIconSize(SMALL_MARKER_SIZE);
					rewardInfo.HideContainer();
				}

				string battleQuantityText = null;
				if (i == 0)
				{
					battleQuantityText = string.Empty;
				}
				else if (i > 1)
				{
					battleQuantityText = string.Format(_multipleBattlesFormat, i.ToString());
				}
				else
				{
					battleQuantityText = string.Format(_singleBattleFormat, i.ToString());
				}

				markerWidget.SetBattleQuantity(battleQuantityText);
				markerWidget.Show();
			}
		}

		private void SetMarkersClaim(int startIndex, int endIndex, bool isClaimed)
		{
			for (var i = startIndex; i <= endIndex; i++)
			{
				var markerWidget = markerWidgets[i];
				if (isClaimed)
				{
					markerWidget.SetColor(_progressMarkerClaimedColor);

					if (i > 0)
					{
						var progressBar = progressMarkerBars[i - 1];
						progressBar.gameObject.SetActive(true);
						progressBar.color = _progressBarClaimedColor;
					}
				}
				else
				{
					markerWidget.SetColor(_progressMarkerPendingColor);

					if (i > 0)
					{
						var progressBar = progressMarkerBars[i - 1];
						progressBar.gameObject.SetActive(true);
						progressBar.color = _progressBarPendingColor;
					}
				}
			}
		}

		private IEnumerator RefreshTimeLeft()
		{
			// The span is computed once from server time, then reduced by 0.5 s per half-second
			// wait; a zero or negative span goes straight to "0s".
			var timeLeft = CalculateDailyTimeSpan(_questGroup, _serverTime);
			var waitHalfSecond = new WaitForSeconds(.5f);
			var halfSecond = new System.TimeSpan(0, 0, 0, 0, 500);
			while (timeLeft.TotalSeconds > 0)
			{
				timeLeftLabel.text = timeLeft.ToShortReadableTime(2, TIME_UNIT.DAY, TIME_UNIT.SECOND);

				yield return waitHalfSecond;

				timeLeft = timeLeft.Subtract(halfSecond);
			}

			timeLeftLabel.text = "0s";
			StopRefreshTimeLeft();
			timeLeftLabel.gameObject.SetActive(false);
		}

		private void StopRefreshTimeLeft()
		{
			if (_refreshTimeLeftCoroutine != null)
			{
				StopCoroutine(_refreshTimeLeftCoroutine);
				_refreshTimeLeftCoroutine = null;
			}
		}

		/// <summary>
		/// Restart time is StartedTime plus manager_parameter hours, with 0 hours if it does not
		/// parse: started 1000, parameter "24" and server time 50000 give 1000 + 86400 − 50000 =
		/// 37400 seconds.
		/// </summary>
		public static System.TimeSpan CalculateDailyTimeSpan(QuestGroup questGroup, ServerTimeController serverTime)
		{
			var initHour = 0;
			int.TryParse(questGroup.Template.manager_parameter, out initHour);
			var initHourToSeconds = initHour * 3600;
			var nextRestartInSec = (questGroup.StartedTime + initHourToSeconds) - serverTime.GetServerTimestamp();
			return new System.TimeSpan(0, 0, 0, nextRestartInSec);
		}
	}
}
