/*
 * Reacts to Photon room events for the master client while enabled: the app pausing, a player
 * leaving, and the master role moving. Enable records whether the local client is master, and
 * wasMasterClient then tracks role changes so master logic is switched on or off only when the
 * role actually changes. Taking over transfers bot character views to the local player and starts
 * AI for bots, while losing the role stops all AI. When a player leaves, the master takes their
 * character's view and kills the character.
 */
using System.Collections;
using Zaltanix.Messaging;
using Zaltanix.RPG.Ui.Dialogs;
using Zaltanix.RPG.Ui.Dialogs.ConnectionMessageDialog;
using zaltanix.killshow;
using ExitGames.Client.Photon;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow {
    public class MasterClientSystem : Photon.MonoBehaviour {
        
        #region injects
        [Inject]
        private CharacterSystem _characterSystem;
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private AISystem _aiSystem;
        [Inject]
        private RealtimeNetworkController _realtimeNetworkController;
        [Inject]
        private ObstacleSystem _obstacleSystem;
        [Inject]
        private ServerBattleController _serverBattleController;
        [Inject]
        private HealthSystem _healthSystem;
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private BattleConfig _battleConfig;
        #endregion

        private ExitGames.Client.Photon.Hashtable _propertiesHashtable = new ExitGames.Client.Photon.Hashtable();

        private CharacterObserver _masterCharacterObserver;


        public bool isEnabled {
            get;
            private set;
        }

        public bool wasMasterClient {
            get;
            private set;
        }

        public void Enable() {
            this.isEnabled = true;
            this.wasMasterClient = PhotonNetwork.isMasterClient;
        }

        public void Disable() {
            this.isEnabled = false;
            _masterCharacterObserver = null;
        }

        /// <summary>
        /// Only a pause (not a resume) while enabled triggers this; the connection fail event is
        /// sent from a coroutine once the network state has reached Idle.
        /// </summary>
        public void ApplicationPause(bool paused) {
            if (!paused || !this.isEnabled) return;
            
            _realtimeNetworkController.Disconnect();
            this.StartCoroutine(this.WaitUntilDisconnected());
        }

        public void PhotonPlayerConnected(PhotonPlayer photonPlayer) {
            if (!isEnabled || !PhotonNetwork.isMasterClient) return;
        }

        /// <summary>
        /// Only the master handles this. The leaving actor is mapped to its room player and then to
        /// its character, and if either lookup fails nothing happens.
        /// </summary>
        public void PhotonPlayerDisconnected(PhotonPlayer photonPlayer) {
            if (!this.isEnabled || !PhotonNetwork.isMasterClient) return;
			
            RoomPlayerModel roomPlayer = this._lobbySystem.model.playersByActorId[photonPlayer.ID];
            if (roomPlayer == null || !_characterSystem.characterFromRoomPlayerId.ContainsKey(roomPlayer.roomPlayerId))
            {
	            return;
            }

            var playerController = this._characterSystem.characterFromRoomPlayerId[roomPlayer.roomPlayerId];
            if (!this._characterSystem.characterFromRoomPlayerId.ContainsKey(roomPlayer.roomPlayerId))
            {
              return;
            }
            
            // The view is taken over first, so the local client owns the character when its HP is
            // forced to negative infinity and its death is requested.
            playerController.photonView.TransferOwnership(PhotonNetwork.player);
            
            ((Zaltanix.RPG.Stats.Stat) playerController.model.entityModel.GetStat(Zaltanix.RPG.Stats.StatType.HP)).SetModifiedValue(float.NegativeInfinity);
            
            _healthSystem.RequestDieEntity(playerController.model.id);
        }

        /// <summary>
        /// If another player became master, master logic is dropped only when this client held it.
        /// If this client became master, logic starts only when it did not already hold the role,
        /// and a repeat is logged as an error.
        /// </summary>
        public void MasterClientSwitched(PhotonPlayer player) {
            if (!this.isEnabled) return;
            
            if (player.ID != PhotonNetwork.player.ID) {
                if (this.wasMasterClient) {
                    this.DisableMasterClientLogic();
                }
                return;
            }

            if (!this.wasMasterClient) {
                this.EnableMasterClientLogic();
            }
            else {
                Debug.LogError("ALREADY WAS MASTERCLIENT");
            }
        }

        /// <summary>
        /// Polls once per frame, and the event it then sends reports a client-timeout disconnect
        /// cause.
        /// </summary>
        private IEnumerator WaitUntilDisconnected() {
            var model = this._realtimeNetworkController.model;
            while (model.state != RealtimeNetworkModel.EState.Idle) {
                yield return null;
            }
            
            this._realtimeNetworkController.messageBus.Notify(new PhotonConnectionFailEvent(DisconnectCause.DisconnectByClientTimeout));
        }

        private void SetMasterClient() {
            PhotonNetwork.SetMasterClient(PhotonNetwork.player);
        }

        /// <summary>
        /// Characters whose room player has no Photon player are bots; their views are transferred
        /// to this client before AI is enabled, so the AI runs on views this client owns.
        /// </summary>
        private void EnableMasterClientLogic() {
            this.wasMasterClient = true;
            var lobbyModel = this._lobbySystem.model;
            for (var i = 0; i < this._characterSystem.modelManager.models.Count; i++) {
                var characterModel = this._characterSystem.modelManager.models[i];
                int roomPlayerId = characterModel.entityModel.roomPlayerId;
                var roomPlayerModel = lobbyModel.playersByRoomPlayerId[roomPlayerId];
                
                if (roomPlayerModel.photonPlayer == null)
                {
                    //bot
                    characterModel.controller.photonView.TransferOwnership(PhotonNetwork.player);   
                }
            }
            
            this.EnableAI();
        }

        /// <summary>
        /// Only AI models that belong to bots are enabled. Bot characters also need allow_ai in the
        /// game mode, while bot entities of other types are enabled regardless.
        /// </summary>
        public void EnableAI() {
            LobbyModel lobbyModel = this._lobbySystem.model;
            int localPlayerId = this._lobbySystem.model.localPlayer.roomPlayerId;
            AIModel inputAiModel = this._inputSystem.localCharacterAIModel;
            for (int i = 0; i < _aiSystem.modelManager.models.Count; i++) {
                AIModel aiModel = _aiSystem.modelManager.models[i];

                EntityModel entityModel = aiModel.controller.entityController.model;
                RoomPlayerModel playerModel = lobbyModel.playersByRoomPlayerId[entityModel.roomPlayerId];

                if (playerModel.isBot) {
                    if (_battleConfig.gameMode.allow_ai || entityModel.type != eEntityType.CHARACTER) {
                        aiModel.controller.Enable();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the flag so that a later switch back to this client runs EnableMasterClientLogic
        /// again.
        /// </summary>
        public void DisableMasterClientLogic() {
            this.wasMasterClient = false;
            _aiSystem.DisableAll();
        }
    }
}
