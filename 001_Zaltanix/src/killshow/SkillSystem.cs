/*
 * Drives every skill use: local casts start in UseSkill, are sent to the server, and are replayed
 * on non-owning clients from time-stamped RPC events queued on each AttackModel. Uses still
 * running after their first step sit in _runningSkillUses, and also in _heldSkillUses when the
 * skill can be held. UpdateSystem checks held uses, advances running ones, then starts new ones,
 * while FixedUpdateSystem forwards fixed-step updates. UpdateCooldowns ticks cooldowns and
 * interrupts casts the entity can no longer run. Finished uses are detached from their SkillModel
 * and added to its freeSkillUses.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.killshow
{
    public class SkillSystem
    {
        [Inject]
        public CharacterSystem characterSystem { get; private set; }
        [Inject]
        public MoveSystem moveSystem { get; private set; }
        [Inject]
        public AttackSystem attackSystem { get; private set; }
        [Inject]
        public BuffSystem buffSystem { get; private set; }
        [Inject]
        public AnimationSystem animationSystem { get; private set; }
        [Inject]
        public EntitySystem entitySystem { get; private set; }
        [Inject]
        public CoverSystem coverSystem { get; private set; }
        [Inject]
        public ColorLibrary colorLibrary { get; private set; }
        [Inject]
        public AISystem aiSystem { get; private set; }
        [Inject]
        public SightSystem sightSystem { get; private set; }
        [Inject]
        public LobbySystem lobbySystem { get; private set; }
        [Inject]
        public BattleController battleController { get; private set; }

        [Inject]
        private ServerBattleController _serverBattleController;
        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private HideSystem _hideSystem;

        /// <summary>
        /// Returns the live list itself, not a copy, so callers that change it change this system's
        /// state.
        /// </summary>
        public List<SkillUseModel> runningSkillUses { get { return _runningSkillUses; } }

        /// <summary>
        /// A skill is appended on every use, so the same SkillModel can appear more than once.
        /// </summary>
        private List<SkillModel> _cooldownSkills = new List<SkillModel>();
        private List<SkillUseModel> _runningSkillUses = new List<SkillUseModel>();
        private List<SkillUseModel> _heldSkillUses = new List<SkillUseModel>();
        /// <summary>
        /// Scratch indices shared by UpdateCooldowns, CheckHeldSkills and UpdateRunningSkills; each
        /// pass fills it, removes in reverse and clears it, so it must be empty when a pass starts.
        /// </summary>
        private List<int> _skillsToRemove = new List<int>();
        private List<int> _rpcSkillsToRemove = new List<int>();
        /// <summary>
        /// Starts at 0 and is pre-incremented, so the first local use gets id 1, the next 2; Clear
        /// leaves it as is.
        /// </summary>
        private int _lastUseId;

        /// <summary>
        /// Unlike DoRemoveSkillUse, this also takes the use out of _runningSkillUses and clears it.
        /// </summary>
        internal void RemoveSkill(SkillUseModel skillUseModel)
        {
            _runningSkillUses.Remove(skillUseModel);
            DoRemoveSkillUse(skillUseModel);
            skillUseModel.Clear();
        }

        public void UpdateCooldowns()
        {
            // Update skill cooldowns
            for (int i = 0; i < _cooldownSkills.Count; ++i)
            {
                SkillModel skillModel = _cooldownSkills[i];

                // Clamped at 0: with 0.02 s left and a 0.033 s frame, the value becomes 0 rather
                // than -0.013.
                skillModel.cooldownLeft.Value = Mathf.Max(skillModel.cooldownLeft.Value - Time.deltaTime, 0);

                if (skillModel.cooldownLeft.Value <= 0)
                {                    
                    _skillsToRemove.Add(i);
                }
            }
            
            // Indices were collected in ascending order, so removing from the last one down keeps
            // the earlier indices valid.
            for (int i = _skillsToRemove.Count - 1; i >= 0; --i)
            {
                _cooldownSkills.RemoveAt(_skillsToRemove[i]);
            }
            _skillsToRemove.Clear();
            
            // Update running skills and see if we should interrupt them
            for (int i = 0; i < _runningSkillUses.Count; ++i)
            {
                SkillUseModel skillUseModel = _runningSkillUses[i];
                SkillModel skillModel = skillUseModel.skillModel;
                EntityModel attackEntityModel = skillModel.attack.entityModel;

                // The interrupted flag makes InterruptSkill run only once per use even if the
                // entity stays unable to run the skill.
                if (!skillUseModel.interrupted && skillUseModel.casting && !attackEntityModel.CanRunSkill(skillModel))
                {
                    skillUseModel.interrupted = true;
                    skillUseModel.InterruptSkill();

                    // A use that keeps running after an interrupt stays in the list and is
                    // finished by UpdateRunningSkills.
                    if (!skillUseModel.running)
                    {
                        _skillsToRemove.Add(i);
                        DoRemoveSkillUse(skillUseModel);
                    }
                }
            }            
            
            for (int i = _skillsToRemove.Count - 1; i >= 0; --i)
            {
                _runningSkillUses.RemoveAt(_skillsToRemove[i]);
            }
            _skillsToRemove.Clear();
        }

        public void Enable()
        {
            
        }

        public void Clear()
        {
            // Each running use is stopped before the lists are dropped; held uses are only ever in
            // the running list too, so they are stopped here as well.
            for (int i = 0; i < _runningSkillUses.Count; ++i)
            {
                SkillUseModel skillUseModel = _runningSkillUses[i];

                skillUseModel.StopSkill();
            }

            _runningSkillUses.Clear();
            _cooldownSkills.Clear();
            _heldSkillUses.Clear();
            _skillsToRemove.Clear();
        }

        /// <summary>
        /// Order matters: DoUseSkill already advances a new use once with Time.deltaTime, so
        /// starting uses after UpdateRunningSkills keeps a new use from being advanced twice in its
        /// first frame.
        /// </summary>
        public void UpdateSystem()
        {
            CheckHeldSkills();
            UpdateRunningSkills();
            UseSkills();
        }

        public void FixedUpdateSystem()
        {
            // Only forwards the step; finished uses are removed during UpdateRunningSkills.
            for (int i = 0; i < _runningSkillUses.Count; ++i)
            {
                SkillUseModel skillUseModel = _runningSkillUses[i];

                skillUseModel.FixedUpdateSkill();
            }
        }

        public void AddCooldownSkill(SkillModel skillModel)
        {
            _cooldownSkills.Add(skillModel);
        }

        private void CheckHeldSkills()
        {
            for (int i = 0; i < _heldSkillUses.Count; ++i)
            {
                SkillUseModel skillUse = _heldSkillUses[i];
                SkillModel skillModel = skillUse.skillModel;
                AttackModel attackModel = skillModel.attack;
                EntityModel entityModel = attackModel.entityModel;

                // A held use is released once its attack requests a different skill (or none) this
                // frame, or the entity can no longer run the skill.
                if (attackModel.skillToUseThisFrame != skillModel || !entityModel.CanRunSkill(skillModel))
                {
                    skillUse.isHeld = false;
                    _skillsToRemove.Add(i);
                }
            }

            for (int i = _skillsToRemove.Count - 1; i >= 0; --i)
            {
                _heldSkillUses.RemoveAt(_skillsToRemove[i]);
            }

            _skillsToRemove.Clear();
        }

        private void UseSkills()
        {
            // Plays remote events 0.1 s behind network time: at PhotonNetwork.time 10.35, an event
            // stamped 10.2 runs now, one stamped 10.3 waits.
            double time = PhotonNetwork.time - 0.1;

            for (int i = 0; i < attackSystem.modelManager.models.Count; ++i)
            {
                AttackModel attackModel = attackSystem.modelManager.models[i];
                // Keyed by event time, so Values are visited oldest first.
                SortedList<double, RpcSkillModel> rpcSkillsToUse = attackModel.rpcSkillsToUse;
                IList<RpcSkillModel> innerList = rpcSkillsToUse.Values;
                int listCount = innerList.Count;

                for (int rpcSkillIndex = 0; rpcSkillIndex < innerList.Count; ++rpcSkillIndex)
                {
                    RpcSkillModel rpcSkillModel = innerList[rpcSkillIndex];

                    if (time < rpcSkillModel.time)
                        continue;

                    bool skillProcessed = false;

                    switch (rpcSkillModel.type)
                    {
                        case RpcSkillModel.eType.USE_SKILL:
                            skillProcessed = RPCUseSkill(rpcSkillModel, time);
                            break;
                        case RpcSkillModel.eType.CREATE_PROJECTILE:
                            skillProcessed = RPCCreateProjectile(rpcSkillModel, time);
                            break;
                        case RpcSkillModel.eType.HIT:
                            skillProcessed = RPCHit(rpcSkillModel, time);
                            break;
                        default:
                            break;
                    }

                    // Events that return false stay queued and are retried on later frames.
                    if (skillProcessed)
                    {
                        _rpcSkillsToRemove.Add(rpcSkillIndex);
                    }
                }

                // Removal runs after the scan because removing from the SortedList while reading
                // its Values would shift the indices.
                for (int i2 = _rpcSkillsToRemove.Count - 1; i2 >= 0; --i2)
                {
                    rpcSkillsToUse.RemoveAt(_rpcSkillsToRemove[i2]);
                }

                _rpcSkillsToRemove.Clear();
            }

            for (int i = 0; i < attackSystem.modelManager.models.Count; ++i)
            {
                AttackModel attackModel = attackSystem.modelManager.models[i];

                // A skill request is ignored while the attack is being cast.
                if (attackModel.skillToUseThisFrame != null && !attackModel.isCastingAttack)
                {
                    SkillModel skillModel = attackModel.skillToUseThisFrame;
                    Vector3 attackInput;
                    AIModel aiModel = attackModel.aiModel;

                    // TargetPosition skills aim at a point; every other input type uses a
                    // direction.
                    if (skillModel.inputType == ESkillInputType.TargetPosition)
                    {                        
                        attackInput = aiModel.attackPosition;
                    }
                    else
                    {                        
                        attackInput = aiModel.attackDirection;
                    }

                    // UseSkill applies the ownership, cooldown and permission checks, so non-owned
                    // entities are filtered there.
                    UseSkill(skillModel, attackInput);
                }
            }
        }

        private void UpdateRunningSkills()
        {
            for (int i = 0; i < _runningSkillUses.Count; ++i)
            {
                SkillUseModel skillUseModel = _runningSkillUses[i];
                SkillModel skillModel = skillUseModel.skillModel;
                Vector3 attackInput;
                AIModel aiModel = skillModel.attack.aiModel;

                // Input is re-read every frame, so a running use follows the current aim.
                if (skillModel.inputType == ESkillInputType.TargetPosition)
                {                    
                    attackInput = aiModel.attackPosition;
                }
                else
                {                    
                    attackInput = aiModel.attackDirection;
                }

                DoUpdateSkill(skillUseModel, attackInput, Time.deltaTime);

                if (!skillUseModel.running)
                {
                    _skillsToRemove.Add(i);
                }
            }

            for (int i = _skillsToRemove.Count - 1; i >= 0; --i)
            {
                _runningSkillUses.RemoveAt(_skillsToRemove[i]);                
            }
            _skillsToRemove.Clear();
        }

        /// <summary>
        /// For callers outside the frame loop: the finished use is removed by reference rather than
        /// by index.
        /// </summary>
        public void UpdateSkill(SkillUseModel skillUseModel, Vector3 attackInput, float deltaTime)
        {
            DoUpdateSkill(skillUseModel, attackInput, deltaTime);

            if (!skillUseModel.running)
            {
                _runningSkillUses.Remove(skillUseModel);
            }
        }

        private void DoUpdateSkill(SkillUseModel skillUseModel, Vector3 attackInput, float deltaTime)
        {
            SkillModel skillModel = skillUseModel.skillModel;

            if (skillModel.inputType == ESkillInputType.AimAndHold)
            {                
                EntityModel entityModel = skillModel.attack.entityModel;

                // Refreshed every update while an AimAndHold reveal skill runs, keeping the entity
                // visible for as long as it is held; Max keeps a longer existing timer.
                if (skillModel.minimapType == ESkillMinimapType.Reveal)
                {
                    entityModel.forcedVisibleTimeLeft = Mathf.Max(_hideSystem.skillVisibleDuration, entityModel.forcedVisibleTimeLeft);
                }
            }

            skillUseModel.UpdateSkill(attackInput, deltaTime);

            if (!skillUseModel.running)
            {
                DoRemoveSkillUse(skillUseModel);
            }
        }

        /// <summary>
        /// Detaches the use from its skill and held state but leaves _runningSkillUses to the
        /// caller.
        /// </summary>
        private void DoRemoveSkillUse(SkillUseModel skillUseModel)
        {
            SkillModel skillModel = skillUseModel.skillModel;

            skillModel.skillUses.Remove(skillUseModel);
            
            if (skillModel.canBeHeld)
            {
                skillUseModel.isHeld = false;
                _heldSkillUses.Remove(skillUseModel);
            }

            // The use is kept on the skill for later reuse instead of being discarded.
            skillModel.freeSkillUses.Add(skillUseModel);
        }

        public void UseSkill(SkillModel skillModel, Vector3 skillInput)
        {
            LobbyModel lobbyModel = lobbySystem.model;
            AttackModel attackModel = skillModel.attack;
            EntityModel entityModel = attackModel.entityModel;

            // Entities whose player is not in the lobby cannot cast.
            if (!lobbyModel.playersByRoomPlayerId.ContainsKey(entityModel.roomPlayerId))
                return;

            RoomPlayerModel roomPlayerModel = lobbyModel.playersByRoomPlayerId[entityModel.roomPlayerId];
            EntityController entityController = entityModel.controller;
            PhotonView photonView = entityController.photonView;
            bool isOwner = photonView.isMine;

            // Only the owner of the PhotonView starts a use here; other clients get it through
            // RPCUseSkill.
            if (!isOwner)
                return;

            // A skill still on cooldown (any value above 0) or blocked by the entity or attack is
            // ignored without feedback.
            if (!entityModel.CanRunSkill(skillModel) || skillModel.cooldownLeft.Value > 0 || !attackModel.CanUseSkill(skillModel.type))
                return;

            // If skill input type is weapon, check if there are any previous skill uses in progress
            if (skillModel.inputType == ESkillInputType.Weapon && skillModel.skillUses.Count > 0)
            {
                // Only the latest use is checked; once its action is applied, new weapon uses are
                // refused until it is removed from skillUses.
                SkillUseModel skillUseModel = skillModel.skillUses[skillModel.skillUses.Count - 1];
                    
                // Got to cast all the weapon actions at once
                if (skillUseModel.isActionApplied)
                {
                    return;
                }
            }

            // Uses start from the attack controller's current world position, and the same spawn
            // is sent to the server so replays start there too.
            Vector3 skillSpawn = entityController.entityReferences.attackController.cachedTransform.position;
            SkillUseModel newSkillUseModel = DoUseSkill(skillModel, skillSpawn, skillInput, 0);
            // The index and the new useId let other clients find the skill and match later
            // projectile and hit events to this use.
            int skillIndex = entityModel.GetSkillIndex(skillModel);
            _serverBattleController.UseSkill(entityModel.id, skillIndex, newSkillUseModel.useId, skillSpawn, skillInput);
        }

        /// <summary>
        /// deltaNetworkTime is 0 for local uses and the replay lag for remote ones. useId -1 gives
        /// the use the next id of this client's uses; remote replays pass the owner's id so that
        /// later events match.
        /// </summary>
        private SkillUseModel DoUseSkill(SkillModel skillModel, Vector3 skillSpawn, Vector3 skillInput, float deltaNetworkTime, int useId = -1)
        {
            AttackModel attackModel = skillModel.attack;
            EntityModel entityModel = attackModel.entityModel;
            EntityController entityController = entityModel.controller;

            // Setup
            skillModel.cooldownLeft.Value = skillModel.cooldown;
            // The cooldown starts when the use starts, for local and replayed uses alike.
            _cooldownSkills.Add(skillModel);
            SkillUseModel skillUseModel = GetInitializedSkillUse(skillModel, entityModel);

            // Ids 0 and above come from the owner; -1 takes this client's next id.
            skillUseModel.useId = useId >= 0 ? useId : ++_lastUseId;

            if (skillModel.minimapType == ESkillMinimapType.Reveal)
            {
                entityModel.forcedVisibleTimeLeft = Mathf.Max(_hideSystem.skillVisibleDuration, entityModel.forcedVisibleTimeLeft);
            }

            // Counts every started use on the entity, including ones that finish at once.
            ++entityController.model.runningSkills;
            skillUseModel.UseSkill(skillSpawn, skillInput, deltaNetworkTime);

            if (skillUseModel.running)
            {
                _runningSkillUses.Add(skillUseModel);
                skillModel.skillUses.Add(skillUseModel);

                if (skillModel.canBeHeld)
                {
                    skillUseModel.isHeld = true;
                    _heldSkillUses.Add(skillUseModel);
                }

                // The first step happens right away with this frame's deltaTime, so a use can
                // finish in the frame it starts.
                skillUseModel.UpdateSkill(skillInput, Time.deltaTime);

                if (!skillUseModel.running)
                {
                    RemoveSkill(skillUseModel);
                }
            }
            else if (!skillUseModel.running)
            {
                // A use that ends inside UseSkill never enters the running lists and goes straight
                // to the skill's free list.
                skillModel.freeSkillUses.Add(skillUseModel);
            }

            return skillUseModel;
        }

        private bool RPCUseSkill(RpcSkillModel rpcSkillModel, double networkTime)
        {
            SkillModel skillModel = rpcSkillModel.skillModel;
            EntityModel entityModel = skillModel.attack.entityModel;
            // networkTime is already 0.1 s behind, so an event stamped 10.2 read at
            // PhotonNetwork.time 10.35 gives a lag of 0.05 s for the replay to make up.
            float deltaNetworkTime = (float)(networkTime - rpcSkillModel.time);

            // The owner already ran this use locally; it still returns true so the event is
            // consumed.
            if (!entityModel.controller.photonView.isMine)
            {                
                DoUseSkill(skillModel, rpcSkillModel.skillSpawn, rpcSkillModel.skillInput, deltaNetworkTime, rpcSkillModel.useId);
            }

            return true;
        }

        private bool RPCCreateProjectile(RpcSkillModel rpcSkillModel, double networkTime)
        {
            SkillModel skillModel = rpcSkillModel.skillModel;
            int useId = rpcSkillModel.useId;
            float deltaNetworkTime = (float)(networkTime - rpcSkillModel.time);

            // The matching use must already be in skillUses; if the USE_SKILL event has not played
            // yet, false keeps this event queued.
            for (int skillUseIndex = 0; skillUseIndex < skillModel.skillUses.Count; ++skillUseIndex)
            {
                SkillUseModel skillUse = skillModel.skillUses[skillUseIndex];

                if (skillUse.useId == useId)
                {
                    skillUse.CreateProjectile(deltaNetworkTime);
                    return true;
                }
            }

            return false;
        }

        private bool RPCHit(RpcSkillModel rpcSkillModel, double networkTime)
        {
            EntityModel[] targets = null;
            // Null targetIds gives a hit with a null target array.
            if (rpcSkillModel.targetIds != null)
            {
                targets = new EntityModel[rpcSkillModel.targetIds.Length];
                for (int i = 0; i < targets.Length; i++)
                {
                    int entityId = rpcSkillModel.targetIds[i];
                    // Ids of 0 or below leave a null slot in targets.
                    if (entityId > 0)
                    {
                        EntityModel entityModel = entitySystem.GetModel(entityId);
                        if (entityModel == null)
                        {
                            // One unknown entity defers the whole hit, which is retried next frame
                            // until the entity exists.
                            return false;
                        }
                        targets[i] = entityModel;
                    }
                }
            }

            SkillModel skillModel = rpcSkillModel.skillModel;
            int useId = rpcSkillModel.useId;

            for (int skillUseIndex = 0; skillUseIndex < skillModel.skillUses.Count; ++skillUseIndex)
            {
                SkillUseModel skillUse = skillModel.skillUses[skillUseIndex];

                if (skillUse.useId == useId)
                {
                    // The hit is only queued on the use here; AddHit decides when it applies.
                    RpcHitModel hit = new RpcHitModel(rpcSkillModel.projectileId, targets, rpcSkillModel.skillSpawn, rpcSkillModel.hitPosition);
                    skillUse.AddHit(hit);
                    return true;
                }
            }

            return false;
        }

        public SkillUseModel GetInitializedSkillUse(SkillModel skillModel)
        {
            EntityModel entityModel = skillModel.attack.entityModel;
            // The entity comes from the skill's own attack; the other overload lets the caller
            // pass it.
            SkillUseModel skillUseModel = skillModel.GetOrCreateSkillUse();

            return GetInitializedSkillUse(skillUseModel, entityModel);
        }

        public SkillUseModel GetInitializedSkillUse(SkillModel skillModel, EntityModel entityModel)
        {
            SkillUseModel skillUseModel = skillModel.GetOrCreateSkillUse();

            return GetInitializedSkillUse(skillUseModel, entityModel);
        }

        // Assigns all references a SkillUseModel needs
        private SkillUseModel GetInitializedSkillUse(SkillUseModel skillUseModel, EntityModel entityModel)
        {
            // Models are looked up by entity id, so the use works with the attack and animation
            // models of the entity passed in.
            skillUseModel.entityController = entityModel.controller;
            skillUseModel.attackModel = attackSystem.GetModel(entityModel.id);
            skillUseModel.animationModel = animationSystem.GetModel(entityModel.id);
            // Links the use back to this instance.
            skillUseModel.system = this;

            return skillUseModel;
        }
    }
}
