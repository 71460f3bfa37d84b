using System;
using ExitGames.Client.Photon;
using UnityEngine;
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// What the battle tells the other players (through the room, by RPC) and the game server (by
    /// calls): skills used, held attacks stopped, pickups taken, obstacles destroyed, entities'
    /// positions, kills, and the battle's end. The local player's own RPCs come back to it through
    /// the server as well, where the receivers skip what it already did.
    /// </summary>
    public class ServerBattleController : Photon.MonoBehaviour
    {
        [Inject]
        private DiContainer _container;
        [Inject]
        private AttackSystem _attackSystem;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private PowerUpSystem _powerUpSystem;
        [Inject]
        private ObstacleSystem _obstacleSystem;
        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private GoalSystem _goalSystem;

        public void UseSkill(int entityId, int skillIndex, int useId, Vector3 skillSpawn, Vector3 skillInput)
        {
            photonView.RPC("RPCUseSkill", PhotonTargets.AllViaServer, entityId, skillIndex, useId, skillSpawn, skillInput);
        }

        public void StopHoldAttack(int entityId)
        {
            photonView.RPC("RPCStopHoldAttack", PhotonTargets.Others, entityId);
        }

        public void UsePowerUp(int entityId, int powerUpIndex, int nextEntityId)
        {
            photonView.RPC("RPCUsePowerUp", PhotonTargets.Others, entityId, powerUpIndex, nextEntityId);
        }

        public void DestroyObstacles(int[] obstacleIds)
        {
            photonView.RPC("RPCDestroyObstacles", PhotonTargets.Others, obstacleIds);
        }

        /// <summary>
        /// The owned characters' samples, for players who are in the room.
        /// </summary>
        public void SendViewSyncData(Hashtable viewSyncData)
        {
            if (PhotonNetwork.otherPlayers.Length > 0)
            {
                photonView.RPC("RPCViewSyncData", PhotonTargets.Others, viewSyncData);
            }
        }

        public void KillReport(string deadUserId, string killerUserId)
        {
            var call = _container.Resolve<CallKillReport>();
            call.battleId = PhotonNetwork.room.Name;
            call.time = Mathf.FloorToInt(_goalSystem.elapsedTime);
            call.killerId = killerUserId;
            call.deadId = deadUserId;
            call.Call();
        }

        /// <summary>
        /// Sends the local player's results; the reply (its place, rewards and updated player
        /// data) comes to onReply, or null when the call failed.
        /// </summary>
        public void BattleEnd(Action<CallBattleEnd> onReply)
        {
            var call = _container.Resolve<CallBattleEnd>();
            call.battleId = PhotonNetwork.room.Name;
            call.time = Mathf.FloorToInt(_goalSystem.elapsedTime);
            call.positionToSend = _battleConfig.position;
            call.kills = _battleConfig.kills;
            call.damagePoints = Mathf.FloorToInt(_battleConfig.damagePoints);
            call.Call(ok => onReply((CallBattleEnd)ok), failed => onReply(null));
        }

        [PunRPC]
        private void RPCUseSkill(int entityId, int skillIndex, int useId, Vector3 skillSpawn, Vector3 skillInput, PhotonMessageInfo info)
        {
            AttackModel attackModel = _attackSystem.GetModel(entityId);
            if (attackModel == null)
            {
                return;
            }
            SkillModel skillModel = attackModel.entityModel.skillModels[skillIndex];
            if (skillModel.canBeHeld && !attackModel.entityModel.controller.photonView.isMine)
            {
                attackModel.forceHoldAttack = true;
            }
            attackModel.AddRpcSkill(new RpcSkillModel
            {
                type = RpcSkillModel.eType.USE_SKILL,
                time = info.timestamp,
                skillModel = skillModel,
                useId = useId,
                skillSpawn = skillSpawn,
                skillInput = skillInput
            });
        }

        [PunRPC]
        private void RPCStopHoldAttack(int entityId)
        {
            AttackModel attackModel = _attackSystem.GetModel(entityId);
            if (attackModel != null)
            {
                attackModel.forceHoldAttack = false;
            }
        }

        [PunRPC]
        private void RPCUsePowerUp(int entityId, int powerUpIndex, int nextEntityId)
        {
            EntityModel entityModel = _entitySystem.GetModel(entityId);
            if (entityModel != null)
            {
                _powerUpSystem.ActivePowerUp(powerUpIndex, entityModel.controller.entityReferences);
            }
        }

        [PunRPC]
        private void RPCDestroyObstacles(int[] obstacleIds)
        {
            _obstacleSystem.DestroyObstacles(obstacleIds);
        }
    }
}
