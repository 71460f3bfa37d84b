/*
 * Base for map pickups that hide, wait out a respawn timer and reappear. Init starts the first
 * countdown with the collider and particle off, and PowerUpSystem calls Refresh to count down and
 * re-enable the pickup. A character staying in the enabled trigger leads to DoPowerUp, which
 * disables the pickup, lets the subclass apply its effect and restarts the timer with
 * time_to_respawn.
 */
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
	public abstract class PowerUpController : MonoBehaviour
	{		public int index {
			get;
			private set;
		}

		public Transform cachedTransform {
			get;
			private set;
		}

		public ParticleSystem viewParticle;
		public BoxCollider boxCollider;

		[Inject] protected PowerUpSystem _powerUpSystem;
        [Inject] private ServerBattleController _serverBattleController;


	    [Inject]
	    public LobbySystem lobbySystem
	    {
            get;
            private set;
	    }

	    protected PowerUpModel _model;	

		/// <summary>
		/// Must run before Refresh or any pickup, since both read _model. The pickup starts hidden
		/// until time_to_first_respawn has elapsed.
		/// </summary>
		public void Init(PowerUpModel model, int newId)
		{			if (cachedTransform == null) {				cachedTransform = GetComponent<Transform>();			}            index = newId;
			_model = model;
			_model.timeToRespawn = _model.staticModel.time_to_first_respawn;
			boxCollider.enabled= false;
			viewParticle.Stop();
		}
        

        public void Refresh()
        {
			// Nothing to do once the timer has run out and the pickup is already enabled.
			if (_model.timeToRespawn <= 0 && boxCollider.enabled)
			{
				return;
			}

			// Clamped at zero, so a timer of 0.3 with a 0.5 s frame becomes 0 and enables the
			// pickup in that same call.
			_model.timeToRespawn = Mathf.Max(_model.timeToRespawn - Time.deltaTime, 0);
			if (_model.timeToRespawn <= 0)
			{
				boxCollider.enabled = true;
				viewParticle.Play();
			}		}

		private void OnTriggerStay(Collider other)
		{
			EntityReferences entityRef = other.GetComponent<EntityReferences>();
			if (entityRef == null)
			{
				return;
			}
            EntityController entityController = entityRef.entityController;
		    EntityModel entity = entityController.model;
            LobbyModel lm = lobbySystem.model;
            // Entities with no lobby player entry for their roomPlayerId are ignored.
            if (!lm.playersByRoomPlayerId.ContainsKey(entity.roomPlayerId))
            {
                return;
            }
            RoomPlayerModel room = lm.playersByRoomPlayerId[entityController.model.roomPlayerId];
            if (entityRef != null && entityRef.entityController.model.type == eEntityType.CHARACTER)
			{
                PhotonView photonView = entityController.photonView;
				// Only the client that owns the character's PhotonView reports the use to the
				// server, passing the room player's next entity id. The effect is applied locally
				// either way.
				if (photonView.isMine)
				{
					_serverBattleController.UsePowerUp(entity.id, index, room.nextEntityId);
				}
				DoPowerUp(entityRef);
			}
		}

		public void DoPowerUp(EntityReferences entityRef)
		{
			boxCollider.enabled = false;
			viewParticle.Stop();
			ApplyPowerUp(entityRef);
			_model.timeToRespawn = _model.staticModel.time_to_respawn;
		}
        protected abstract void ApplyPowerUp(EntityReferences entityRef);

	    protected virtual bool CheckConditions(EntityReferences entityRef)
	    {
	        return true;
	    }
	}
}
