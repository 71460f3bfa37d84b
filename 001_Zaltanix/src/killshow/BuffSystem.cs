/*
 * Runs timed status effects on entities. A buff is taken from the pool with GetOrCreateBuff,
 * filled in by the caller and started with AddBuff. UpdateSystem then ticks it every frame, and
 * ApplyBuff applies its stat modifier, heal or damage, entity state, animation and push. StopBuff
 * undoes the effects on the target, and RemoveBuff and InternalRemoveBuff put the object back into
 * _freeBuffs. Indices of buffs to drop are collected during a pass and removed after it, in
 * reverse order.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;

namespace zaltanix.killshow
{
    public class BuffSystem
    {
        [Inject]
        private MoveSystem _moveSystem;

        [Inject]
        private AnimationSystem _animationSystem;

        [Inject]
        private InputSystem _inputSystem;

        [Inject]
        private BattleConfig _battleConfig;

        private List<BuffModel> _runningBuffs = new List<BuffModel>();
        /// <summary>
        /// Pool of spare BuffModel objects handed out by the parameterless GetOrCreateBuff; removed
        /// buffs are appended here.
        /// </summary>
        private List<BuffModel> _freeBuffs = new List<BuffModel>(10);
        /// <summary>
        /// Scratch list of _runningBuffs indices, filled in ascending order during a pass and
        /// emptied after it.
        /// </summary>
        private List<int> _buffsToRemove = new List<int>();

        public BuffSystem ()
        {
            for (int i = 0; i < _freeBuffs.Count; i++)
            {
                _freeBuffs.Add (new BuffModel ());
            }
        }

        /// <summary>
        /// Starts a prepared buff and lists it both here and on its target's buffs. An invalid buff
        /// is instead passed to RemoveBuff, cleared, and false is returned.
        /// </summary>
        public bool AddBuff(BuffModel buffModel)
        {
            if (buffModel.IsInvalid ())
            {
                RemoveBuff(buffModel);
                buffModel.Clear ();
                return false;
            }

            buffModel.running = true;
            _runningBuffs.Add (buffModel);
            buffModel.target.buffs.Add (buffModel);

            //If I was the one who applied the buff and it has the potential to stop me, add to the stuns stacks
            if(buffModel.creatorId == _inputSystem.localCharacterAttackModel.id 
                && (buffModel.state == EEntityState.Stunned || buffModel.state == EEntityState.Frozen))
            {
                _battleConfig.stuns++;
            }

            return true;
        }

        /// <summary>
        /// Undoes the buff's effects and pools it, finding it in the running list by search.
        /// </summary>
        public void RemoveBuff (BuffModel buffModel)
        {
            StopBuff (buffModel);
            _runningBuffs.Remove (buffModel);
            _freeBuffs.Add (buffModel);
        }

        /// <summary>
        /// Same as the public overload, but removes by a known index; used by UpdateSystem's
        /// reverse pass.
        /// </summary>
        private void RemoveBuff (BuffModel buffModel, int index)
        {
            StopBuff (buffModel);
            _runningBuffs.RemoveAt (index);
            _freeBuffs.Add (buffModel);
        }

        /// <summary>
        /// Recycles a buff without calling StopBuff, so its state, stat modifier and push on the
        /// target are not undone here.
        /// </summary>
        internal void InternalRemoveBuff (BuffModel buffModel)
        {
            _runningBuffs.Remove (buffModel);
            _freeBuffs.Add (buffModel);
            buffModel.Clear ();
        }

        /// <summary>
        /// Returns null when the target is immune to the state, so callers must check the result
        /// before AddBuff. Otherwise a pooled or new buff gets creator, target, duration and state;
        /// tick, deltaHpPerTick, pushSpeed and statModifier are not set here.
        /// </summary>
        public BuffModel GetOrCreateBuff (int creatorId, EntityModel target, float duration, EEntityState state)
        {
            //No reasons to apply buffs that does nothing with immune entities
            if (target.IsImmuneTo (state))
            {
                return null;
            }

            BuffModel buffModel = GetOrCreateBuff ();

            buffModel.creatorId = creatorId;
            buffModel.target = target;
            buffModel.durationLeft = duration;
            buffModel.state = state;

            return buffModel;
        }

        private BuffModel GetOrCreateBuff ()
        {
            if (_freeBuffs.Count > 0)
            {
                BuffModel buffModelCached = _freeBuffs [0];
                _freeBuffs.RemoveAt (0);
                return buffModelCached;
            }

            BuffModel buffModel = new BuffModel ();

            return buffModel;
        }

        /// <summary>
        /// Empties all three lists without stopping any buff, so effects already placed on targets
        /// remain.
        /// </summary>
        public void Clear ()
        {
            _runningBuffs.Clear();
            _freeBuffs.Clear ();
            _buffsToRemove.Clear ();
        }

        /// <summary>
        /// Stops buffs whose countdown reached exactly 0. UpdateSystem clamps durations at 0, so
        /// that value is reached; negative, unlimited durations never match.
        /// </summary>
        public void UpdateCooldowns()
        {
            for (int i = 0; i < _runningBuffs.Count; i++)
            {
                BuffModel buffModel = _runningBuffs[i];

                if (buffModel.durationLeft == 0)
                {
                    StopBuff (buffModel);
                    _buffsToRemove.Add (i);
                }
            }

            //Always descending
            for (int i = _buffsToRemove.Count - 1; i >= 0; i--)
            {
                // Indices were stored ascending, so removing from the highest down keeps every
                // remaining stored index pointing at the same buff.
                _runningBuffs.RemoveAt (_buffsToRemove[i]);
            }

            _buffsToRemove.Clear();
        }

        public void UpdateSystem()
        {
            for (int i = 0; i < _runningBuffs.Count; i++)
            {
                BuffModel buffModel = _runningBuffs[i];

                if (buffModel.IsInvalid ())
                {
                    _buffsToRemove.Add (i);
                    continue;
                }

                float lastDurationLeft = buffModel.durationLeft;

                if (buffModel.durationLeft > 0f)
                {
                    buffModel.durationLeft = Mathf.Max (buffModel.durationLeft - Time.deltaTime, 0f);
                }

                // Periodic buff: applies once per full tick of elapsed time and catches up after a
                // long frame. With tick 1, the +infinity marker first forces one apply, which sets
                // lastApplyDurationLeft to the current duration, say 4.98. When durationLeft falls
                // to 3.97, the gap of 1.01 gives one apply that lowers it to 3.98, leaving a gap
                // of 0.01.
                if (buffModel.tick > 0f)
                {
                    float durationLapsed = buffModel.durationLeft >= 0f ? buffModel.lastApplyDurationLeft - buffModel.durationLeft : Time.deltaTime;

                    if (buffModel.durationLeft < 0f)
                    {
                        // Unlimited buffs do not count down, so elapsed time is accumulated here.
                        buffModel.lastApplyDurationLeft += Time.deltaTime;
                    }
                
                    while (buffModel.lastApplyDurationLeft - buffModel.durationLeft >= buffModel.tick)
                    {
                        ApplyBuff(buffModel, buffModel.tick);
                    }
                }
                else if (buffModel.tick == 0f || buffModel.lastApplyDurationLeft == float.PositiveInfinity)
                {
                    // Reached with tick 0, which applies every frame with no elapsed time, or with
                    // a negative tick only until the first apply replaces the +infinity marker,
                    // making a one-shot apply.
                    ApplyBuff (buffModel, 0f);
                }
            }

            //Always descending
            for (int i = _buffsToRemove.Count - 1; i >= 0; i--)
            {
                int index = _buffsToRemove[i];
                BuffModel buffModel = _runningBuffs[index];

                RemoveBuff (buffModel, index);
            }
            _buffsToRemove.Clear ();
        }

        /// <summary>
        /// Applies one step of the buff; durationLapsed is the time the step stands for, and it
        /// sets both the push distance and how far lastApplyDurationLeft moves.
        /// </summary>
        private void ApplyBuff(BuffModel buffModel, float durationLapsed)
        {
            EntityModel targetEntityModel = buffModel.target;

            if (buffModel.statModifier != null)
            {
                // Added on every apply; only tick -1 buffs get it deleted again in StopBuff.
                targetEntityModel.GetStat (buffModel.statModifier.type).AddModifier (buffModel.statModifier);
            }

            if (buffModel.deltaHpPerTick > 0f)
            {
                // The sign of deltaHpPerTick picks heal or damage, and damage is passed as a
                // positive amount.
                buffModel.targetHealthController.ReceiveHeal(buffModel.creatorId, buffModel.deltaHpPerTick);
            }
            else if (buffModel.deltaHpPerTick < 0f)
            {
                buffModel.targetHealthController.ReceiveDamage(buffModel.creatorId, Mathf.Abs(buffModel.deltaHpPerTick), true);
            }

            // State Max is skipped. An already active state is not set again, so its animation
            // starts only when the state turns on.
            if (buffModel.state != EEntityState.Max && !targetEntityModel.state.GetActive (buffModel.state))
            {
                targetEntityModel.state.SetActive (buffModel.state, true);

                //Play animation
                AnimationModel animationModel = _animationSystem.GetModel(targetEntityModel.id);

                if (animationModel != null)
                {
                    ActionModel.eType actionType = ActionModel.GetTypeFromEntityState(buffModel.state);
                    animationModel.controller.PlayAction(actionType);
                }
            }

            if (buffModel.pushSpeed > 0f)
            {
                //The faster the frame rate, the shorter is the last tick, so the push should compensate increasing the push speed to traverse the same distance
                float actualDelta = buffModel.pushSpeed * (durationLapsed / Time.deltaTime);
                Vector3 pushDistanceInUnits = buffModel.pushDirection * actualDelta;

                MoveModel moveModel = _moveSystem.GetModel(targetEntityModel.id);

                //Special move state for buffs
                moveModel.state = EMoveState.Buff;
                moveModel.moveDirectionThisFrame = buffModel.pushDirection;
                moveModel.moveSpeedThisFrame = actualDelta;
                moveModel.controller.character.SimpleMove(pushDistanceInUnits);
            }

            //We need a special first tick to check if it's the first time it is called or not, coz we aren't sure if the first update is greater than the last tick delay (lastDurationLeft)
			if (buffModel.lastApplyDurationLeft == float.PositiveInfinity)
			{
				buffModel.lastApplyDurationLeft = buffModel.durationLeft;
			}
			else
			{
				buffModel.lastApplyDurationLeft -= durationLapsed;
			}
        }

        /// <summary>
        /// Undoes a running buff's effects on its target and clears it; a buff not marked running
        /// is left as is.
        /// </summary>
        private void StopBuff(BuffModel buffModel)
        {
            if (!buffModel.running)
            {
                return;
            }

            EntityModel targetEntityModel = buffModel.target;
            if (buffModel.tick == -1f && buffModel.statModifier != null)
            {
                targetEntityModel.GetStat (buffModel.statModifier.type).DeleteModifier (buffModel.statModifier);
            }

            if (buffModel.pushSpeed > 0f)
            {
                MoveModel moveModel = _moveSystem.GetModel(targetEntityModel.id);
                // Returns movement from the Buff state that pushes set to path following.
                moveModel.state = EMoveState.FollowPath;
            }

            // Removed from the target first so that HasBuffsWithState counts only other buffs: the
            // state and its animation end only when no other buff still holds it.
            buffModel.target.buffs.Remove (buffModel);

            if (buffModel.state != EEntityState.Max && !targetEntityModel.HasBuffsWithState (buffModel.state))
            {
                targetEntityModel.state.SetActive (buffModel.state, false);
                
                ActionModel.eType actionType = ActionModel.GetTypeFromEntityState(buffModel.state);
                _animationSystem.RemoveAction(targetEntityModel.id, actionType);
            }

            buffModel.Clear ();
        }
    }
}
