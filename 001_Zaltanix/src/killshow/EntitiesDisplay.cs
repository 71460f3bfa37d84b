/*
 * Lists the battle's entities on the game editor page, one line each with id, type, team and HP;
 * Awake stores the latest instance in the static property.
 */
using UnityEngine;
using zaltanix.gameeditor;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The game editor's page of the battle's entities: each one's id, kind, team and HP.
    /// </summary>
    public class EntitiesDisplay : MonoBehaviour, IGameEditorMenu
    {
        public static EntitiesDisplay instance { get; private set; }

        [Inject]
        private EntitySystem _entitySystem;

        public bool showInMenuBar
        {
            get { return true; }
        }

        private void Awake()
        {
            instance = this;
        }

        public void Enable()
        {
        }

        public void Disable()
        {
        }

        public void DrawEditor()
        {
            foreach (EntityModel model in _entitySystem.modelManager.models)
            {
                HealthController health = model.controller != null ? model.controller.healthController : null;
                // Current HP is rounded to a whole number by the "0" format; an entity without a
                // controller, health controller or health model shows "-".
                string hp = health != null && health.model != null ? health.model.currentHpStat.GetCurrentValue().ToString("0") : "-";
                GameEditor.instance.AddLine(model.id + " " + model.type + " team " + model.teamId + " HP " + hp);
            }
        }

        public void DrawGizmos()
        {
        }
    }
}
