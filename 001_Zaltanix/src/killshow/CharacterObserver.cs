/*
 * Bridges one character's state to and from Photon view serialization through a timeline buffer
 * registered with NetworkSystem. The owner fills the next buffer slot with the character's current
 * state and Photon time. It then either sends that slot over the stream or packs it into an object
 * array for a batched send. Remote copies read the same seven values in the same order into their
 * own slot, and NetworkSystem later reads the buffer to drive the displayed state.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow {
	public class CharacterObserver : PhotonViewSyncObserver {
		public EntityController entityController;
		public MoveController moveController;
		public HealthController healthController;
		public AIController aiController;

		[Inject]
		private NetworkSystem _networkSystem;
		[Inject]
		private InputSystem _inputSystem;

		private NetTimeLine<NetDataCharacter, NetDataCharacterCalculator> _networkInterpolation = new NetTimeLine<NetDataCharacter, NetDataCharacterCalculator>();
		private NetDataCharacter _dataToSend = new NetDataCharacter();

		/// <summary>
		/// Replaces the field-initialized timeline with one registered under the entity id, so
		/// NetworkSystem's per-frame loop reads it; the flag stops a second call from registering
		/// twice.
		/// </summary>
		public override void Enable() {
			if (this.isEnabled) return;
			this.isEnabled = true;
			this._networkInterpolation = this._networkSystem.CreateCharacterInterpolation(this.entityController.model.id);
		}

		/// <summary>
		/// Unregisters the timeline and drops it; serialization returns early while disabled, so
		/// the null field is not read.
		/// </summary>
		public override void Disable() {
			if (!this.isEnabled) return;
			this.isEnabled = false;

			this._networkSystem.RemoveCharacterInterpolation(this._networkInterpolation);
			this._networkInterpolation = null;
		}

		/// <summary>
		/// Reuses the next ring buffer slot, overwriting the oldest sample once the buffer is full,
		/// so the returned object holds this data only until its slot is handed out again.
		/// </summary>
		public NetDataCharacter StoreNextLocalData() {
			NetDataCharacter data = this._networkInterpolation.GetNextData();
			data.hp = this.healthController.model.currentHpStat.GetCurrentValue();
			data.moveDirection = moveController.model.moveDirectionThisFrame;
			data.moveSpeed = moveController.model.moveSpeedThisFrame;
			data.lookDirection = moveController.cachedTransform.forward;
			data.position = moveController.cachedTransform.position;
			data.attackDirection = this.aiController.model.attackDirection;
			data.time = PhotonNetwork.time;

			return data;
		}

		/// <summary>
		/// The view id and the false and null entries come before the seven state fields. The
		/// caller shares the queue across observers, so it is cleared after copying to the array,
		/// leaving it empty for the next one.
		/// </summary>
		public object[] SerializeData(NetDataCharacter netData, Queue<object> viewSyncDataQueue) {
			viewSyncDataQueue.Enqueue(this.photonView.viewID);
			viewSyncDataQueue.Enqueue(false);
			viewSyncDataQueue.Enqueue(null);

			viewSyncDataQueue.Enqueue(netData.hp);
			viewSyncDataQueue.Enqueue(netData.moveDirection);
			viewSyncDataQueue.Enqueue(netData.moveSpeed);
			viewSyncDataQueue.Enqueue(netData.lookDirection);
			viewSyncDataQueue.Enqueue(netData.position);
			viewSyncDataQueue.Enqueue(netData.attackDirection);
			viewSyncDataQueue.Enqueue(netData.time);
				
			object[] result = viewSyncDataQueue.ToArray();
			viewSyncDataQueue.Clear();
			return result;
		}

		void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
			if (this.isEnabled == false) return;
			if (stream.isWriting == true) {
				NetDataCharacter data = this.StoreNextLocalData();

				stream.SendNext(data.hp);
				stream.SendNext(data.moveDirection);
				stream.SendNext(data.moveSpeed);
				stream.SendNext(data.lookDirection);
				stream.SendNext(data.position);
				stream.SendNext(data.attackDirection);
				stream.SendNext(data.time);
			}
			else {
				NetDataCharacter netData = _networkInterpolation.GetNextData();
				// Casts must match the order and types written above, or the read fails at
				// runtime.
				netData.hp = (float) stream.ReceiveNext();
				netData.moveDirection = (Vector3) stream.ReceiveNext();
				netData.moveSpeed = (float) stream.ReceiveNext();
				netData.lookDirection = (Vector3) stream.ReceiveNext();
				netData.position = (Vector3) stream.ReceiveNext();
				netData.attackDirection = (Vector3) stream.ReceiveNext();
				netData.time = (double) stream.ReceiveNext();
			}
		}
	}
}
