/*
 * Runs the per-frame network sync for characters and keeps the list of timelines created for
 * entities. On a timer derived from Photon's serialize rate, it stores the state of locally owned
 * characters and, when online, sends it in a batch through the battle server controller. Every
 * frame it then reads each timeline at a time aligned to Photon time and applies the result to
 * movement and animation. For characters owned elsewhere it also applies HP and the held attack
 * direction. Destroyed obstacle ids are queued on the master and sent in one batch by SendData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using System.Collections;
using zaltanix.json;
using Zaltanix.RPG.Stats;
using Zenject;
using Random = UnityEngine.Random;

namespace zaltanix.killshow {
	public class NetworkSystem {
		#region injects

		[Inject]
		private AttackSystem _attackSystem;
		[Inject]
		private MoveSystem _moveSystem;
		[Inject]
		private HealthSystem _healthSystem;
		[Inject]
		private ServerBattleController _serverBattleController;
		[Inject]
		private InputSystem _inputSystem;
		[Inject]
		private EntitySystem _entitySystem;
		[Inject]
		private IJsonSystem _jsonSystem;
		[Inject]
		private BattleConfig _battleConfig;

		#endregion

		/// <summary>
		/// Scaled by frame time to a lerp factor: at 60 fps it is about 0.33, so the view covers a
		/// third of the gap per frame.
		/// </summary>
		private const float LERP_SMOOTH_FACTOR = 20;
		/// <summary>
		/// Share of the last valid speed used when easing the view toward a stopped target.
		/// </summary>
		private const float SPEED_SMOOTH_FACTOR = 0.9f;

		/// <summary>
		/// How far in the past timelines are read; NetTimeLine subtracts it from the requested
		/// time.
		/// </summary>
		public const double LATENCY = 0.1;
		public const float ANIMATION_SYNC_SPEED = 10;
		/// <summary>
		/// The locally controlled character is read this much later, so it trails its own latest
		/// samples by less than other characters do.
		/// </summary>
		private const double LOCAL_CHARACTER_NETWORK_TIME_OFFSET = 0.02;

		private float _viewSyncTimeLeft;
		private float _viewSyncDelay;

		private double _timeDifference;

		private List<NetTimeLine<NetDataCharacter, NetDataCharacterCalculator>> _characterInterpolations 
			= new List<NetTimeLine<NetDataCharacter, NetDataCharacterCalculator>>();
		private List<NetTimeLine<NetDataNoAttackEntity, NetDataNoAttackEntityCalculator>> _noAttackInterpolations
			= new List<NetTimeLine<NetDataNoAttackEntity, NetDataNoAttackEntityCalculator>>();

		/// <summary>
		/// Reused result objects, overwritten by each timeline read, so no sample is allocated per
		/// frame.
		/// </summary>
		private NetDataCharacter _snapshotCharacter = new NetDataCharacter();
		private NetDataNoAttackEntity _snapshotNoAttack = new NetDataNoAttackEntity();

		private List<int> _destroyedObstacleIds = new List<int>(10);
		
		private ExitGames.Client.Photon.Hashtable _viewSyncData = new ExitGames.Client.Photon.Hashtable();
		private Queue<object> viewSyncDataQueue = new Queue<object>(10);

		public NetworkSystem() {
		}

		public NetTimeLine<NetDataCharacter, NetDataCharacterCalculator> CreateCharacterInterpolation(int id) {
			NetTimeLine<NetDataCharacter, NetDataCharacterCalculator> interpolation 
				= new NetTimeLine<NetDataCharacter, NetDataCharacterCalculator>();
			interpolation.id = id;
			this._characterInterpolations.Add(interpolation);
			return interpolation;
		}

		public NetTimeLine<NetDataNoAttackEntity, NetDataNoAttackEntityCalculator> CreateNoAttackInterpolation(int id) {
			NetTimeLine<NetDataNoAttackEntity, NetDataNoAttackEntityCalculator> interpolation 
				= new NetTimeLine<NetDataNoAttackEntity, NetDataNoAttackEntityCalculator>();
			interpolation.id = id;
			_noAttackInterpolations.Add(interpolation);
			return interpolation;
		}

		public void RemoveCharacterInterpolation(NetTimeLine<NetDataCharacter, NetDataCharacterCalculator> interpolation) {
			_characterInterpolations.Remove(interpolation);
		}

		public void RemoveNoAttackInterpolation(NetTimeLine<NetDataNoAttackEntity, NetDataNoAttackEntityCalculator> interpolation) {
			_noAttackInterpolations.Remove(interpolation);
		}

		public void Enable() {
			// Batches go out at the serialize rate: a rate of 10 gives one every 0.1 s, and the
			// first one is due on the next update.
			this._viewSyncDelay = 1f / PhotonNetwork.sendRateOnSerialize;
			this._viewSyncTimeLeft = 0f;

			// Offset from local real time to Photon time, so UpdateSystem can estimate Photon time
			// each frame without querying it.
			this._timeDifference = PhotonNetwork.time - Time.realtimeSinceStartup;
		}

		public void Clear() {
			this._characterInterpolations.Clear();
			this._noAttackInterpolations.Clear();
			this._destroyedObstacleIds.Clear();
		}

		public void UpdateSystem() {
			if (PhotonNetwork.room == null) return;
			this._viewSyncTimeLeft -= Time.deltaTime;
			if (this._viewSyncTimeLeft <= 0f) {
				this._viewSyncTimeLeft = this._viewSyncDelay;

				bool isOnline = _battleConfig.gameMode.is_online;
				// Batching runs only when no other players are in the room or the mode is offline.
				// Offline, local data is still stored into each timeline but nothing is sent.
				if (PhotonNetwork.otherPlayers.Length == 0 || !isOnline)
				{
					byte viewIdsCount = 0;

					for (int i = 0; i < this._characterInterpolations.Count; i++)
					{
						NetTimeLine<NetDataCharacter, NetDataCharacterCalculator> interpolation =
							this._characterInterpolations[i];
						EntityModel model = _entitySystem.GetModel(interpolation.id);
						EntityController entityController = model.controller;

						if (entityController.photonView.isMine == true)
						{
							CharacterObserver observer = (CharacterObserver) model.controller.entityObserver;
							NetDataCharacter data = observer.StoreNextLocalData();
							if (isOnline)
							{
								// Each owned character's array is keyed by a byte counter that
								// counts only owned characters and starts at 0 for each batch.
								this._viewSyncData.Add(viewIdsCount, observer.SerializeData(data, this.viewSyncDataQueue));
							}
							viewIdsCount++;
						}
					}

					if (isOnline)
					{
						this._serverBattleController.SendViewSyncData(this._viewSyncData);
						// The table is reused, so it is emptied once sent.
						this._viewSyncData.Clear();
					}
				}
			}

			double currentTime = Time.realtimeSinceStartup + this._timeDifference;

			for (int i = 0; i < this._characterInterpolations.Count; i++) {
				NetTimeLine<NetDataCharacter, NetDataCharacterCalculator> interpolation =
					this._characterInterpolations[i];
				AttackModel model = _attackSystem.GetModel(interpolation.id);
				MoveModel moveModel = model.moveModel;
				EntityController entityController = model.entityModel.controller;

				double timeToRead = currentTime;
				if (this._inputSystem.localCharacterAttackModel != null && this._inputSystem.localCharacterAttackModel.id == moveModel.id) {
					timeToRead += LOCAL_CHARACTER_NETWORK_TIME_OFFSET;
				}

				
				// On failure (no data yet, or data too stale) the character is stopped instead of
				// moved.
				if (interpolation.GetData(this._snapshotCharacter, timeToRead)) {

					HealthModel healthModel = _healthSystem.GetModel(interpolation.id);

					this.UpdateMove(moveModel, this._snapshotCharacter.position, this._snapshotCharacter.lookDirection,
						this._snapshotCharacter.moveDirection, this._snapshotCharacter.moveSpeed);
					// Owned characters only take the position and animation; health and attack
					// direction come from the network only for others.
					if (entityController.photonView.isMine == false) {
						this.UpdateHealth(healthModel, this._snapshotCharacter.hp);
						if (model.forceHoldAttack) {
							model.aiModel.attackDirection = this._snapshotCharacter.attackDirection;
						}
					}
				}
				else {
					MoveSystem.Stop(moveModel);
				}
			}
		}

		private void UpdateHealth(HealthModel healthModel, float hp) {
			healthModel.currentHpStat.SetModifiedValue(hp);
		}

		private void UpdateMove(MoveModel moveModel, Vector3 position, Vector3 lookDirection, Vector3 moveDirection, float moveSpeed) {
			var characterController = moveModel.controller;
			var currPos = characterController.cachedTransform.position;
			Vector3 localPos;
			float localMoveSpeed;

			// Infinite speed snaps the view to the target. Any other positive speed is remembered
			// as the last valid speed, and the view is smoothed toward the target.
			if (moveSpeed > 0) {
				if (moveSpeed == float.PositiveInfinity) {
					localMoveSpeed = moveModel.lastValidMoveSpeed = moveSpeed;
					localPos = position;
				}
				else {
					localMoveSpeed = moveModel.lastValidMoveSpeed = moveSpeed;
					localPos = Vector3.Lerp(characterController.characterViewTransform.position, position,
						LERP_SMOOTH_FACTOR * Time.deltaTime);
						
				}
			}
			else {
				// With no speed in the sample, the view still moves toward the target, capped per
				// frame at 0.9 of the last valid speed: a speed of 5 and a 0.02 s frame allow 0.09
				// units.
				var charaPos = characterController.characterViewTransform.position;
				var diff = position - characterController.characterViewTransform.position;
				var dist = diff.magnitude;
				if (dist > 0) {
					diff /= dist;
					var diffPos = Mathf
						.Min(dist, Time.deltaTime * moveModel.lastValidMoveSpeed * SPEED_SMOOTH_FACTOR);
					
					localMoveSpeed = moveModel.lastValidMoveSpeed;

					localPos = charaPos + diff * diffPos;
					
				}
				else {
					localMoveSpeed = moveSpeed;
					localPos = charaPos;
				}
			}
				
			characterController.characterViewTransform.position = localPos;
			
			// Aim mode applies when the applied speed is at or below the entity's aim speed.
			var isAim = localMoveSpeed <= moveModel.entityModel.aimMoveSpeed;

			var correctMoveDirection = moveDirection * localMoveSpeed;
			moveModel.animationController.SetSpeedAndDirection(correctMoveDirection, lookDirection, isAim);

			// Only characters owned elsewhere get their root transform, rotation and per-frame
			// move fields overwritten; owned characters keep their own.
			if (characterController.photonView.isMine == false) {
				characterController.cachedTransform.position = localPos;
				characterController.rotationTransform.forward = lookDirection;
				characterController.cachedTransform.forward = lookDirection;
				moveModel.lookDirection = lookDirection;
				moveModel.moveDirectionThisFrame = moveDirection;
				moveModel.moveSpeedThisFrame = moveSpeed;
			}
		}

		public void SendData() {
			if (this._destroyedObstacleIds.Count > 0) {
				this._serverBattleController.DestroyObstacles(this._destroyedObstacleIds.ToArray());
				this._destroyedObstacleIds.Clear();
			}
		}

		public void DestroyObstacle(int id) {
			// Only the master queues ids; they are sent and cleared on the next SendData.
			if (PhotonNetwork.isMasterClient == true) {
				this._destroyedObstacleIds.Add(id);
			}
		}
	}
}
