/*
 * Shows, in the game editor, the state of an entity picked elsewhere. SelectAndShow stores the
 * entity in a static field and pushes this menu. DrawEditor then writes lines for the entity's id,
 * type and team, its hp, active states, buffs and running skills. Awake sets the single instance,
 * while the selection is static and so is shared by all instances.
 */
using System.Collections.Generic;
using UnityEngine;
using zaltanix.gameeditor;

namespace zaltanix.killshow
{
    /// <summary>
    /// The game editor's page of the entity picked in the battle (shift-click in a debug build):
    /// its models' state.
    /// </summary>
    public class SelectionDisplay : MonoBehaviour, IGameEditorMenu
    {
        public static SelectionDisplay instance { get; private set; }

        /// <summary>
        /// The picked entity; null when none or once the battle's entities are gone.
        /// </summary>
        public static EntityController entityController;

        public bool showInMenuBar
        {
            get { return false; }
        }

        private void Awake()
        {
            instance = this;
        }

        public void SelectAndShow(EntityController newEntityController)
        {
            entityController = newEntityController;
            // The menu is pushed under this GameObject's name.
            GameEditor.instance.PushMenu(name);
        }

        public void Enable()
        {
        }

        public void Disable()
        {
        }

        public void DrawEditor()
        {
            // Covers both no pick and a picked entity whose model has since been cleared.
            if (entityController == null || entityController.model == null)
            {
                GameEditor.instance.AddLine("No entity selected");
                return;
            }
            EntityModel model = entityController.model;
            GameEditor.instance.AddLine("Entity " + model.id + " (" + model.type + ") team " + model.teamId);
            HealthController health = entityController.healthController;
            // Entities without a health controller or health model get no HP line.
            if (health != null && health.model != null)
            {
                GameEditor.instance.AddLine("HP " + health.model.currentHpStat.GetCurrentValue() + "/" + health.model.maxHpStat.GetCurrentValue());
            }
            var states = new List<string>();
            // Every value from 0 up to EEntityState.Max, exclusive, is tested; with Max at 3,
            // states 0, 1 and 2 are checked.
            for (int i = 0; i < (int)EEntityState.Max; i++)
            {
                if (model.state.GetActive((EEntityState)i))
                {
                    states.Add(((EEntityState)i).ToString());
                }
            }
            // With no active state the line reads just "States ".
            GameEditor.instance.AddLine("States " + string.Join(", ", states.ToArray()));
            GameEditor.instance.AddLine("Buffs " + model.buffs.Count + ", running skills " + model.runningSkills);
        }

        public void DrawGizmos()
        {
        }
    }
}
