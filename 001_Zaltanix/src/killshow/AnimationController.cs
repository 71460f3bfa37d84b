/*
 * Binds an entity to an AnimationModel, reads its mesh's actions into the model, and runs those
 * actions each frame when AnimationSystem calls UpdateAnimator. Starting an action rewinds it and
 * fires its Animator trigger; advancing it applies every event whose start time has passed, which
 * can play audio or particles, toggle or re-parent objects, swap materials, hide the view, request
 * the entity's removal, or hand hits and ends to the current skill use. A mesh can be swapped at
 * any time; the actions are then rebuilt and the entity goes back to idle. Each use of the mesh is
 * guarded, so the controller also runs with no mesh, playing empty actions.
 */
using FMODUnity;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Plays the actions of an entity's mesh: each action runs its events in time order as its time
    /// goes by (hits and ends go to the skill use that owns the main action). Events raised by the
    /// animation clips themselves come through the mesh's AnimationTrigger instead.
    /// </summary>
    public class AnimationController : Controller
    {
        [Inject]
        private AnimationSystem _animationSystem;
        [Inject]
        private EntitySystem _entitySystem;

        /// <summary>
        /// May be null; every use below checks it first.
        /// </summary>
        private MeshController _meshController;

        public AnimationModel model { get; private set; }

        /// <summary>
        /// The model takes the entity's id, so removal requests and system lookups use the same
        /// number.
        /// </summary>
        public override void SetModel(int id)
        {
            model = _animationSystem.CreateModel(this, _entitySystem.GetModel(id));
            ProcessMeshController();
            Reset();
        }

        /// <summary>
        /// Unlike UnsetModel, this also drops the model from AnimationSystem.
        /// </summary>
        public override void RemoveModel()
        {
            if (model != null)
            {
                _animationSystem.RemoveModel(model.id);
                model = null;
            }
        }

        public override void UnsetModel()
        {
            if (model != null)
            {
                // The model stays in AnimationSystem, whose update skips models with no
                // controller.
                model.controller = null;
                model = null;
            }
        }

        public void SetMeshController(MeshController meshController)
        {
            if (_meshController != null && _meshController.animationTrigger != null)
            {
                // The old mesh's trigger is detached so its clip events no longer reach this
                // controller.
                _meshController.animationTrigger.Clear();
            }
            _meshController = meshController;
            if (_meshController != null && _meshController.animationTrigger != null)
            {
                _meshController.animationTrigger.animationController = this;
            }
            if (model != null)
            {
                // The old mesh's actions are dropped; with a null mesh the dictionary stays empty
                // and every action played afterwards is an empty one.
                model.actionsByType.Clear();
                ProcessMeshController();
                Reset();
            }
        }

        /// <summary>
        /// The mesh's actions go into the model by type, each with its events in time order.
        /// </summary>
        public void ProcessMeshController()
        {
            if (_meshController == null)
            {
                return;
            }
            foreach (ActionModel action in _meshController.meshActionController.actions)
            {
                action.SortEvents();
                // Two actions of one type: the later one in the mesh's list replaces the earlier.
                model.actionsByType[action.type] = action;
            }
        }

        /// <summary>
        /// Back to idle, in no state.
        /// </summary>
        public void Reset()
        {
            model.activeActionModels.Clear();
            // Without a skill use, hit and end events are dropped until a new one is set.
            model.skillUseModel = null;
            PlayMainAction(ActionModel.eType.Idle);
        }

        public void PlayMainAction(ActionModel.eType type)
        {
            // Always restarts, even when the type is already the main one; the previous main
            // action simply stops advancing, so its events still due never fire.
            model.mainActionModel = Start(type);
        }

        /// <summary>
        /// The action of a state the entity entered; it plays beside the main action.
        /// </summary>
        public void PlayAction(ActionModel.eType type)
        {
            ActionModel action = Start(type);
            // Playing an action that is already active rewinds it without adding it twice.
            if (!model.activeActionModels.Contains(action))
            {
                model.activeActionModels.Add(action);
            }
        }

        public void RemoveAction(ActionModel.eType type)
        {
            // A type the mesh lacks gets an empty action created and removed, which has no effect.
            RemoveAction(model.GetActionByType(type));
        }

        public void RemoveAction(ActionModel action)
        {
            model.activeActionModels.Remove(action);
            // Objects the action's events may have switched on are all switched off, so none stays
            // visible after the state ends.
            if (action.disableAllWhenRemoved)
            {
                foreach (GameObjectEventModel gameObjectEvent in action.gameObjectEvents)
                {
                    gameObjectEvent.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Runs the actions' time forward: every event whose time has come happens, and a weapon's
        /// action starts over once played while its use still casts.
        /// </summary>
        public void UpdateAnimator(float timeLapsed)
        {
            if (model == null)
            {
                return;
            }
            Advance(model.mainActionModel, timeLapsed);
            // A held weapon's state loops, as the Animator's shooting state does, while its use casts.
            ActionModel main = model.mainActionModel;
            // Checked after advancing: once every event has fired and the skill use still casts,
            // the action rewinds and its events fire again on later frames.
            if (main.type == ActionModel.eType.Weapon && main.GetNextActionEventModel() == null
                && model.skillUseModel != null && model.skillUseModel.casting)
            {
                main.actionTimeLapsed = 0f;
                main.nextActionEventIndex = 0;
            }
            // Walks backwards and rechecks the count each step, so an applied event that shrinks
            // the list does not push the index out of range.
            for (int i = model.activeActionModels.Count - 1; i >= 0 && i < model.activeActionModels.Count; i--)
            {
                Advance(model.activeActionModels[i], timeLapsed);
            }
        }

        public void SetSpeedAndDirection(Vector3 moveVelocity, Vector3 lookDirection, bool isAim)
        {
            if (_meshController == null || _meshController.animator == null)
            {
                return;
            }
            // The velocity is expressed in the look frame: looking along +x and moving along +x at
            // 2 gives SpeedZ 2 and SpeedX 0. A zero look direction uses the world velocity as it
            // is.
            Vector3 localVelocity = lookDirection.sqrMagnitude > 0f
                ? Quaternion.Inverse(Quaternion.LookRotation(lookDirection)) * moveVelocity
                : moveVelocity;
            _meshController.animator.SetFloat("SpeedX", localVelocity.x);
            _meshController.animator.SetFloat("SpeedZ", localVelocity.z);
            _meshController.animator.SetBool("Aim", isAim);
        }

        private ActionModel Start(ActionModel.eType type)
        {
            ActionModel action = model.GetActionByType(type);
            action.actionTimeLapsed = 0f;
            action.nextActionEventIndex = 0;
            // The Animator trigger fires only with a mesh, an animator and a trigger name; the
            // action's time is rewound either way.
            if (_meshController != null && _meshController.animator != null && !string.IsNullOrEmpty(action.animationTrigger))
            {
                _meshController.animator.SetTrigger(action.animationTrigger);
            }
            return action;
        }

        private void Advance(ActionModel action, float timeLapsed)
        {
            // Several events can fire in one frame: events at 0.1 and 0.3 with time going from 0
            // to 0.35 both fire, in that order.
            action.actionTimeLapsed += timeLapsed;
            ActionEventModel actionEvent;
            while ((actionEvent = action.GetNextActionEventModel()) != null && actionEvent.startTime <= action.actionTimeLapsed)
            {
                // The index moves on before the event is applied, so each event fires once even if
                // nothing else changes.
                action.nextActionEventIndex++;
                // Events marked as raised by the animation are only stepped over here.
                if (!actionEvent.triggeredByAnimation)
                {
                    Apply(actionEvent);
                }
                // Stops once an applied event has replaced this action as the main one or removed
                // it from the state list, so nothing more of it fires.
                if (model.mainActionModel != action && !model.activeActionModels.Contains(action))
                {
                    return;
                }
            }
        }

        private void Apply(ActionEventModel actionEvent)
        {
            switch (actionEvent.eventType)
            {
                case ActionEventModel.eType.Audio:
                    var audioEvent = (AudioEventModel)actionEvent;
                    // Attached sounds follow the source; the others play once at its current
                    // position. With no source set, this object is used.
                    Transform source = audioEvent.audioSource != null ? audioEvent.audioSource : transform;
                    if (audioEvent.attachToSource)
                    {
                        RuntimeManager.PlayOneShotAttached(audioEvent.audioName, source.gameObject);
                    }
                    else
                    {
                        RuntimeManager.PlayOneShot(audioEvent.audioName, source.position);
                    }
                    break;
                case ActionEventModel.eType.ParticleOn:
                case ActionEventModel.eType.ParticleOff:
                    PlayFx((FxEventModel)actionEvent);
                    break;
                case ActionEventModel.eType.GameObjectOn:
                case ActionEventModel.eType.GameObjectOff:
                    ((GameObjectEventModel)actionEvent).gameObject.SetActive(actionEvent.eventType == ActionEventModel.eType.GameObjectOn);
                    break;
                case ActionEventModel.eType.Hit:
                    // Hits and ends only reach a skill use when one owns the animation; otherwise
                    // they are dropped.
                    if (model.skillUseModel != null)
                    {
                        model.skillUseModel.OnHitEvent((HitEventModel)actionEvent);
                    }
                    break;
                case ActionEventModel.eType.End:
                    if (model.skillUseModel != null)
                    {
                        model.skillUseModel.OnEndEvent((EndEventModel)actionEvent);
                    }
                    break;
                case ActionEventModel.eType.MoveTransform:
                    var transformEvent = (TransformEventModel)actionEvent;
                    // The transform keeps its local position and rotation under the new parent.
                    transformEvent.targetTransform.SetParent(transformEvent.newParent, false);
                    break;
                case ActionEventModel.eType.Dissolve:
                    if (_meshController != null && _meshController.viewContainer != null)
                    {
                        _meshController.viewContainer.SetActive(false);
                    }
                    break;
                case ActionEventModel.eType.RemoveEntity:
                    // Uses the model's id, which is the entity's id.
                    _entitySystem.RequestRemoveEntity(model.id);
                    break;
                case ActionEventModel.eType.Material:
                    if (_meshController != null)
                    {
                        _meshController.SetMaterial(((MaterialEventModel)actionEvent).material);
                    }
                    break;
            }
        }

        private void PlayFx(FxEventModel fxEvent)
        {
            ParticleSystem fx = fxEvent.fx;
            // A pooled effect is only spawned for an On event with no effect set and a name given;
            // an Off event with no effect does nothing.
            if (fx == null && !string.IsNullOrEmpty(fxEvent.fxName) && fxEvent.type == FxEventModel.eFxType.ParticleOn)
            {
                fx = GameObjectPool.instance.getObject(fxEvent.fxName, true).GetComponent<ParticleSystem>();
                Transform spawn = fxEvent.spawnTransform != null ? fxEvent.spawnTransform : transform;
                // Placed at the spawn transform, or at this object when none is set.
                fx.transform.SetPositionAndRotation(spawn.position, spawn.rotation);
            }
            if (fx == null)
            {
                return;
            }
            if (fxEvent.type == FxEventModel.eFxType.ParticleOn)
            {
                fx.Play();
            }
            else
            {
                fx.Stop();
            }
        }
    }
}
