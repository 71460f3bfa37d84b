/*
 * Holds timed effect sequences, one per action type, with each action's events kept in eight typed
 * arrays: audio, end, function, particle, object toggle, hit, material and transform.
 * MeshActionController holds the list, and its Save turns scene references into names while
 * Restore turns names back into references by searching from its parent. Before playback,
 * SortEvents merges an action's arrays into sortedEvents ordered by startTime and stamps each
 * event's eventType. GetNextActionEventModel then reads that list at nextActionEventIndex. The
 * static helpers turn skill types and entity states into action types, giving Idle for anything
 * unmapped.
 */
using FMODUnity;
using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// Save and Restore visit audio, fx, game object, hit and transform events, the kinds with
    /// Transform or GameObject fields; end, function and material events are not visited.
    /// </summary>
    public class MeshActionController : MonoBehaviour
    {
        public ActionModel[] actions;

        /// <summary>
        /// Copies each referenced object's name into its matching hidden string field. Events that
        /// point at different objects with the same name cannot be told apart from the name alone.
        /// </summary>
        public void Save()
        {
            for (int i = 0; i < actions.Length; i++)
            {
                ActionModel action = actions[i];

                for (int j = 0; j < action.audioEvents.Length; j++)
                {
                    AudioEventModel model = action.audioEvents[j];

                    // Writing null rather than keeping an old name makes Restore clear this
                    // reference instead of searching for it.
                    if (model.audioSource != null)
                        model.audioSourceName = model.audioSource.name;
                    else model.audioSourceName = null;
                }

                for (int j = 0; j < action.fxEvents.Length; j++)
                {
                    FxEventModel model = action.fxEvents[j];

                    if (model.spawnTransform != null)
                        model.spawnTransformName = model.spawnTransform.name;
                    else model.spawnTransformName = null;
                }

                for (int j = 0; j < action.gameObjectEvents.Length; j++)
                {
                    GameObjectEventModel model = action.gameObjectEvents[j];

                    if (model.gameObject != null)
                        model.gameObjectName = model.gameObject.name;
                    else model.gameObjectName = null;
                }

                for (int j = 0; j < action.hitEvents.Length; j++)
                {
                    HitEventModel model = action.hitEvents[j];

                    if (model.spawnTransform != null)
                        model.spawnTransformName = model.spawnTransform.name;
                    else model.spawnTransformName = null;
                }

                for (int j = 0; j < action.transformEvents.Length; j++)
                {
                    TransformEventModel model = action.transformEvents[j];

                    if (model.targetTransform != null)
                        model.targetTransformName = model.targetTransform.name;
                    else model.targetTransformName = null;

                    // The new parent is stored apart from the target, so either one can be present
                    // without the other.
                    if (model.newParent != null)
                        model.newParentName = model.newParent.name;
                    else model.newParentName = null;
                }
            }
        }

        /// <summary>
        /// Rebuilds each reference from its stored name with FindDeepChild, starting at this
        /// object's parent, so it relies on names written by Save. A null or empty name clears the
        /// reference.
        /// </summary>
        public void Restore()
        {
            Transform origin = transform.parent;

            for (int i = 0; i < actions.Length; i++)
            {
                ActionModel action = actions[i];

                for (int j = 0; j < action.audioEvents.Length; j++)
                {
                    AudioEventModel model = action.audioEvents[j];

                    if (!string.IsNullOrEmpty(model.audioSourceName))
                        model.audioSource = origin.FindDeepChild(model.audioSourceName); 
                    else model.audioSource = null;
                }

                for (int j = 0; j < action.fxEvents.Length; j++)
                {
                    FxEventModel model = action.fxEvents[j];

                    if (!string.IsNullOrEmpty(model.spawnTransformName))
                        model.spawnTransform = origin.FindDeepChild(model.spawnTransformName);
                    else model.spawnTransform = null;
                }

                for (int j = 0; j < action.gameObjectEvents.Length; j++)
                {
                    GameObjectEventModel model = action.gameObjectEvents[j];

                    // Like the other lookups, a name that is no longer found leaves the field null.
                    if (!string.IsNullOrEmpty(model.gameObjectName))
                    {
                        Transform found = origin.FindDeepChild(model.gameObjectName);
                        model.gameObject = found != null ? found.gameObject : null;
                    }
                    else model.gameObject = null;
                }

                for (int j = 0; j < action.hitEvents.Length; j++)
                {
                    HitEventModel model = action.hitEvents[j];

                    if (!string.IsNullOrEmpty(model.spawnTransformName))
                        model.spawnTransform = origin.FindDeepChild(model.spawnTransformName);
                    else model.spawnTransform = null;
                }

                for (int j = 0; j < action.transformEvents.Length; j++)
                {
                    TransformEventModel model = action.transformEvents[j];

                    if (!string.IsNullOrEmpty(model.targetTransformName))
                        model.targetTransform = origin.FindDeepChild(model.targetTransformName);
                    else model.targetTransform = null;

                    if (!string.IsNullOrEmpty(model.newParentName))
                        model.newParent = origin.FindDeepChild(model.newParentName);
                    else model.newParent = null;
                }
            }
        }
    }

    /// <summary>
    /// One playable action: its trigger name, its events in per-kind arrays for editing, and hidden
    /// fields for playback progress.
    /// </summary>
    [System.Serializable]
    public class ActionModel
    {
        /// <summary>
        /// The first block covers skill-driven actions and the second covers states and movement;
        /// only the helpers below produce these values from game data.
        /// </summary>
        public enum eType
        {
            Idle,
            Weapon,
            BasicSkill,
            Ultimate,
            UseArsenal,

            Dead,
            Stunned,
            Shocked,
            Rooted,
            Burned,
            Frozen,
            Poisoned,
            MoveSpeedBuff,
            DamageBuff,
            Walk,
            Reload,
            Immune,
            FluidCamuflage,
            Slowed,

            /// <summary>
            /// MaxCount stays last, so its value, 19, equals the number of real action types before
            /// it.
            /// </summary>
            MaxCount
        }

        public eType type;
        public string animationTrigger;
        public bool disableAllWhenRemoved;

        public AudioEventModel[] audioEvents;
        public EndEventModel[] endEvents;
        public FunctionEventModel[] functionEvents;
        public FxEventModel[] fxEvents;
        public GameObjectEventModel[] gameObjectEvents;
        public HitEventModel[] hitEvents;
        public MaterialEventModel[] materialEvents;
        public TransformEventModel[] transformEvents;

        /// <summary>
        /// Filled only by SortEvents; it refers to the same event objects as the typed arrays, so a
        /// change made through either one shows in both.
        /// </summary>
        [HideInInspector]
        public ActionEventModel[] sortedEvents;

        /// <summary>
        /// Index of the next event in sortedEvents; nothing in this class advances it.
        /// </summary>
        [HideInInspector]
        public int nextActionEventIndex;

        [HideInInspector]
        public float actionTimeLapsed;

        [HideInInspector] 
        public float actionEventsApplied;

        /// <summary>
        /// Returns the event at nextActionEventIndex, or null once the index reaches the end.
        /// SortEvents must already have built sortedEvents, because a null array would throw here.
        /// </summary>
        public ActionEventModel GetNextActionEventModel()
        {
            if (nextActionEventIndex >= sortedEvents.Length)
                return null;

            return sortedEvents[nextActionEventIndex];
        }

        /// <summary>
        /// Copies all eight arrays into one array, stamping each event's eventType from its kind,
        /// or from the sub-type for function, fx and game object events, then orders the array by
        /// startTime. Array.Sort is not stable, so events with equal start times may lose their
        /// array order. Example: audio at 0.5, hit at 0.2 and end at 1.0 come out as hit, audio,
        /// end.
        /// </summary>
        public void SortEvents()
        {
            // Sums the lengths so there is one slot per event and modelIndex finishes exactly at
            // the array's length.
            int eventCount = audioEvents.Length + endEvents.Length + functionEvents.Length + fxEvents.Length + 
                             gameObjectEvents.Length + hitEvents.Length + materialEvents.Length + transformEvents.Length;

            sortedEvents = new ActionEventModel[eventCount];

            int modelIndex = 0;

            for (int i = 0; i < audioEvents.Length; i++)
            {
                var model = audioEvents[i];
                model.eventType = ActionEventModel.eType.Audio;

                sortedEvents[modelIndex] = model;
                modelIndex++;
            }

            for (int i = 0; i < endEvents.Length; i++)
            {
                var model = endEvents[i];
                model.eventType = ActionEventModel.eType.End;
                
                sortedEvents[modelIndex] = model;
                modelIndex++;
            }

            for (int i = 0; i < functionEvents.Length; i++)
            {
                var model = functionEvents[i];
                model.eventType = model.GetEventType();
                sortedEvents[modelIndex] = model;
                modelIndex++;
            }

            for (int i = 0; i < fxEvents.Length; i++)
            {
                var model = fxEvents[i];
                model.eventType = model.GetEventType();
                sortedEvents[modelIndex] = model;
                modelIndex++;
            }

            for (int i = 0; i < gameObjectEvents.Length; i++)
            {
                var model = gameObjectEvents[i];
                model.eventType = model.GetEventType();
                sortedEvents[modelIndex] = model;
                modelIndex++;
            }

            for (int i = 0; i < hitEvents.Length; i++)
            {
                var model = hitEvents[i];
                model.eventType = ActionEventModel.eType.Hit;
                sortedEvents[modelIndex] = model;
                modelIndex++;
            }

            for (int i = 0; i < materialEvents.Length; i++)
            {
                var model = materialEvents[i];
                model.eventType = ActionEventModel.eType.Material;
                sortedEvents[modelIndex] = model;
                modelIndex++;
            }

            for (int i = 0; i < transformEvents.Length; i++)
            {
                var model = transformEvents[i];
                model.eventType = ActionEventModel.eType.MoveTransform;
                sortedEvents[modelIndex] = model;
                modelIndex++;
            }

            //Order event by startTime
            System.Array.Sort(sortedEvents, (x, y) => x.startTime.CompareTo(y.startTime));
        }

        /// <summary>
        /// Basic, Ultimate, Weapon and Arsenal map to their action types; any other skill type
        /// gives Idle.
        /// </summary>
        public static eType GetTypeFromSkillType(ESkillType skillType)
        {
            eType type = eType.Idle;
            switch (skillType) {
            case ESkillType.Basic:
                type = eType.BasicSkill; break;
            case ESkillType.Ultimate:
                type = eType.Ultimate; break;
            case ESkillType.Weapon:
                type = eType.Weapon; break;
            case ESkillType.Arsenal:
                type = eType.UseArsenal; break;
            default:
                break;
            }
            return type;
        }

        /// <summary>
        /// Each listed state maps to the action type of the same name, and any other state gives
        /// Idle; Walk and Reload are never returned here.
        /// </summary>
        public static eType GetTypeFromEntityState(EEntityState state)
        {
            eType type = eType.Idle;
            switch (state) {
                case EEntityState.Dead:
                    type = eType.Dead; break;
                case EEntityState.Rooted:
                    type = eType.Rooted; break;
                case EEntityState.Shocked:
                    type = eType.Shocked; break;
                case EEntityState.Stunned:
                    type = eType.Stunned; break;
                case EEntityState.Burned:
                    type = eType.Burned; break;
                case EEntityState.Frozen: 
                    type = eType.Frozen; break;
                case EEntityState.Poisoned:
                    type = eType.Poisoned; break;
                case EEntityState.MoveSpeedBuff:
                    type = eType.MoveSpeedBuff; break;
                case EEntityState.DamageBuff:
                    type = eType.DamageBuff; break;
                case EEntityState.Immune:
                    type = eType.Immune; break;
                case EEntityState.FluidCamuflage:
                    type = eType.FluidCamuflage; break;
                case EEntityState.Slowed:
                    type = eType.Slowed; break;
                default: 
                    break;
            }
            return type;
        }
    }    
    
    /// <summary>
    /// Base for all event kinds. startTime decides the order in SortEvents, and SortEvents
    /// overwrites eventType, so a value set there beforehand does not survive sorting.
    /// </summary>
    [System.Serializable]
    public class ActionEventModel
    {
        public enum eType
        {
            Audio,
            GameObjectOn,
            GameObjectOff,
            Hit,
            ParticleOn,
            ParticleOff,
            End,
            MoveTransform,
            Dissolve,
            RemoveEntity,
            Material
        }

        /// <summary>
        /// Hidden from the inspector because SortEvents assigns it.
        /// </summary>
        [HideInInspector]
        public eType eventType;
        public float startTime;
        public bool triggeredByAnimation;
    }

    /// <summary>
    /// Carries no data of its own; its kind alone makes SortEvents tag it as End.
    /// </summary>
    [System.Serializable]
    public class EndEventModel : ActionEventModel
    {

    }

    [System.Serializable]
    public class AudioEventModel : ActionEventModel
    {
        /// <summary>
        /// EventRef lets the inspector pick an FMOD event for audioName; audioSource is the
        /// Transform that Save and Restore handle by name.
        /// </summary>
        [EventRef]
        public string audioName;
        public Transform audioSource;

        [HideInInspector]
        public string audioSourceName;
        public bool attachToSource;
    }

    [System.Serializable]
    public class FxEventModel : ActionEventModel
    {
        public enum eFxType
        {
            ParticleOn,
            ParticleOff
        }

        public eFxType type;
        public Transform spawnTransform;

        [HideInInspector]
        public string spawnTransformName;

        public ParticleSystem fx;
        public string fxName;

        /// <summary>
        /// Maps the editor sub-type to a sorted event type; the Audio fallback is reached only for
        /// an eFxType value outside its two named members.
        /// </summary>
        public eType GetEventType()
        {
            eType type = eType.Audio;
            switch (this.type)
            {
                case eFxType.ParticleOn:
                    type = eType.ParticleOn;
                    break;
                case eFxType.ParticleOff:
                    type = eType.ParticleOff; 
                    break;
                default:
                    break;
            }

            return type;
        }
    }

    [System.Serializable]
    public class GameObjectEventModel : ActionEventModel
    {
        public enum eFxType
        {
            GameObjectOn,
            GameObjectOff
        }

        public eFxType type;
        [HideInInspector]
        public string gameObjectName;
        public GameObject gameObject;

        /// <summary>
        /// The Audio fallback is reached only for a value outside GameObjectOn and GameObjectOff.
        /// </summary>
        public eType GetEventType()
        {
            eType type = eType.Audio;
            switch (this.type)
            {
                case eFxType.GameObjectOn:
                    type = eType.GameObjectOn;
                    break;
                case eFxType.GameObjectOff:
                    type = eType.GameObjectOff;
                    break;
                default:
                    break;
            }

            return type;
        }
    }

    [System.Serializable]
    public class HitEventModel : ActionEventModel
    {
        public Transform spawnTransform;

        [HideInInspector]
        public string spawnTransformName;
        public string projectileName;
    }

    [System.Serializable]
    public class FunctionEventModel : ActionEventModel
    {
        public enum eFunctionType
        {
            Dissolve,
            RemoveEntity,
        }

        public eFunctionType type;

        /// <summary>
        /// The Audio fallback is reached only for a value outside Dissolve and RemoveEntity.
        /// </summary>
        public eType GetEventType()
        {
            eType type = eType.Audio;
            switch (this.type)
            {
                case eFunctionType.Dissolve:
                    type = eType.Dissolve;
                    break;
                case eFunctionType.RemoveEntity:
                    type = eType.RemoveEntity;
                    break;
                default:
                    break;
            }

            return type;
        }
    }

    [System.Serializable]
    public class TransformEventModel : ActionEventModel
    {
        public Transform targetTransform;

        [HideInInspector]
        public string targetTransformName;

        public Transform newParent;

        [HideInInspector]
        public string newParentName;
    }

    /// <summary>
    /// Holds only Material fields, which Save and Restore do not touch.
    /// </summary>
    [System.Serializable]
    public class MaterialEventModel : ActionEventModel
    {
        public Material material;
        public Material weaponMaterial;
    }
}
