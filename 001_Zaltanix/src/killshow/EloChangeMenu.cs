/*
 * After a battle, animates the shown Elo rating from its pre-battle value to the player's current
 * rating over about three seconds, then enters scene 1. SetFinishBattleMenuModel must be called
 * before the in animation, which reads the previous Elo and the battle's Elo delta from that
 * model. Each frame the coroutine moves the value, swaps the rank icon and plays an up or down
 * effect when the arena changes. At the end it updates the best Elo if it was beaten, then waits
 * one second before the scene change.
 */
using System.Collections;
using Zaltanix.Frameworks.MVC;
using zaltanix.kernel;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using zaltanix.core.game;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.corebase;
using Zaltanix.Game.Warehouses;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Messaging;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.killshow
{
	public class EloChangeMenu : KillShowBasicMenu
	{
		public ParticleSystem backgroundFx;

		public Image currentEloRankIcon;
		public TextMeshProUGUI currentEloLabel;
		public ParticleSystem upgradeRankFx;
		public ParticleSystem downgradeRankFx;

		public TextMeshProUGUI bestEloLabel;
		public ParticleSystem bestEloFx;

		private const float ELO_TWEEN_DURATION = 3f;
		private const float FINISH_DELAY = 1f;

		[Inject]
		private Kernel _kernel;

		[Inject]
		private UserController _userController;

		[Inject]
		private StatisticsWarehouse _statisticsWarehouse;

		[Inject]
		private GameStaticModel _gameStaticModel;

		[Inject]
		private IAssetProvider _assetProvider;
		
		[Inject]
		private IMessageBus _bus;

		private float _animatedElo;
		private ArenaStaticModel _animatedEloArena;
		private int _targetElo;

		private int _animatedBestElo;

		private float _animatedSpeed;

		/// <summary>
		/// The Elo change still to animate, as a positive size; the loop in AnimateEffect runs
		/// until it reaches zero.
		/// </summary>
		private float _totalEloDelta;

		private FinishBattleMenuModel _finishBattleMenuModel;

		public void SetFinishBattleMenuModel(FinishBattleMenuModel newFinishBattleMenuModel)
		{
			_finishBattleMenuModel = newFinishBattleMenuModel;
		}

		public void OnInAnimationStart()
		{
			var userModel = _userController.View.Model;

			_animatedElo = _finishBattleMenuModel.previousElo;
			// Arenas are looked up by the Elo value rounded down.
			_animatedEloArena = _gameStaticModel.GetArenaByElo(Mathf.FloorToInt(_animatedElo));

			_targetElo = userModel.elo.Value;
			_totalEloDelta = Mathf.Abs(_finishBattleMenuModel.callBattleEnd.eloDelta);

			// Best Elo comes from the stored statistic when present; otherwise the pre-battle Elo
			// stands in.
			Statistic highestElo = _statisticsWarehouse.Find("HIGHEST_ELO_ACHIEVED");
			if (highestElo != null)
			{
				_animatedBestElo = highestElo.Data.int_value;
			}
			else
			{
				_animatedBestElo = _finishBattleMenuModel.previousElo;
			}

			// Signed rate per second: a delta of -30 gives -10 per second, so the shown value
			// falls.
			_animatedSpeed = _finishBattleMenuModel.callBattleEnd.eloDelta / ELO_TWEEN_DURATION;

			RefreshElo();
			RefreshEloVisualRank();
			RefreshBestElo();
			backgroundFx.Play();
		}

		public void OnInAnimationFinish()
		{
			StartCoroutine(AnimateEffect());
		}

		private void RefreshElo()
		{
			int roundedElo = Mathf.RoundToInt(_animatedElo);
			currentEloLabel.text = roundedElo.ToDotSeparated("N0");
		}

		private void RefreshEloVisualRank()
		{
			// The rank icon sprite is named after the arena icon with "_large" appended.
			currentEloRankIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(_animatedEloArena.icon + "_large", false);
		}

		private void RefreshBestElo()
		{
			ArenaStaticModel bestElowArena =  _gameStaticModel.GetArenaByElo(_animatedBestElo);
			bestEloLabel.text = _animatedBestElo.ToDotSeparated("N0");
		}

		public void OnOutAnimationStart()
		{
			_finishBattleMenuModel = null;
		}

		private IEnumerator AnimateEffect()
		{
			// With delta 30 and 0.02-second frames, each step adds 0.2 and takes 0.2 from the
			// remaining amount. The last step sets the target exactly instead of overshooting. A
			// zero delta skips the loop.
			while (_totalEloDelta > 0f)
			{
				float eloDelta = Time.deltaTime * _animatedSpeed;
				_totalEloDelta -= Mathf.Abs(eloDelta);

				if(_totalEloDelta <= 0f)
				{
					_animatedElo = _targetElo;
				}
				else
				{
					_animatedElo += eloDelta;
				}

				RefreshElo();

				ArenaStaticModel newEloArena = _gameStaticModel.GetArenaByElo(Mathf.FloorToInt(_animatedElo));

				if(newEloArena != _animatedEloArena)
				{
					// A higher minimum Elo counts as a promotion, which also sends a badge message
					// with the new arena id.
					if(newEloArena.min_elo > _animatedEloArena.min_elo)
					{
						_bus.Notify(new BadgeNoIncremental(newEloArena.id));
						upgradeRankFx.Play();
					}
					else
					{
						downgradeRankFx.Play();
					}
					_animatedEloArena = newEloArena;
					RefreshEloVisualRank();
				}

				yield return null;
			}

			// The best label only changes when the final value beats the best; it is stored
			// rounded down.
			if(_animatedElo > _animatedBestElo)
			{
				bestEloFx.Play();
				_animatedBestElo = Mathf.FloorToInt(_animatedElo);
				RefreshBestElo();
			}

			yield return new WaitForSeconds(FINISH_DELAY);
			_kernel.EnterScene(1);
		}
	}
}
