/*
 * Creates an AnimationModel for each entity, keyed by the entity's id, and routes play and remove
 * requests to the model's controller.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// Runs the entities' actions with the frame's time. PlayMainAction starts an action from its
    /// beginning; SetMainAction only switches to it if it is not already the main one.
    /// </summary>
    public class AnimationSystem
    {
        public ModelManager<AnimationModel> modelManager { get; private set; }

        public AnimationSystem()
        {
            modelManager = new ModelManager<AnimationModel>();
        }

        public AnimationModel CreateModel(AnimationController controller, EntityModel entityModel)
        {
            // The model shares the entity's id, so callers holding an entity id can address its
            // animation directly.
            var model = new AnimationModel { id = entityModel.id, entityModel = entityModel, controller = controller };
            modelManager.AddModel(model);
            return model;
        }

        public AnimationModel GetModel(int id)
        {
            return modelManager.GetModel(id);
        }

        public void RemoveModel(int id)
        {
            modelManager.RemoveModel(id);
        }

        public void Clear()
        {
            modelManager.Clear();
        }

        /// <summary>
        /// An id with no model is ignored.
        /// </summary>
        public void PlayMainAction(int id, ActionModel.eType type)
        {
            AnimationModel model = GetModel(id);
            if (model != null)
            {
                PlayMainAction(model, type);
            }
        }

        public void PlayMainAction(AnimationModel model, ActionModel.eType type)
        {
            // The model must still have its controller; unlike the id overload, nothing is checked
            // here.
            model.controller.PlayMainAction(type);
        }

        public void SetMainAction(AnimationModel model, ActionModel.eType type)
        {
            // Example: with Idle as main, SetMainAction(Idle) leaves it running at its current
            // time, while SetMainAction with any other type restarts.
            if (model.mainActionModel == null || model.mainActionModel.type != type)
            {
                model.controller.PlayMainAction(type);
            }
        }

        /// <summary>
        /// An id with no model is ignored.
        /// </summary>
        public void RemoveAction(int id, ActionModel.eType type)
        {
            AnimationModel model = GetModel(id);
            if (model != null)
            {
                model.controller.RemoveAction(type);
            }
        }

        public void UpdateSystem()
        {
            for (int i = 0; i < modelManager.models.Count; i++)
            {
                AnimationModel model = modelManager.models[i];
                // Models whose controller was unset are skipped; each other one advances by the
                // frame's deltaTime.
                if (model.controller != null)
                {
                    model.controller.UpdateAnimator(Time.deltaTime);
                }
            }
        }
    }
}
