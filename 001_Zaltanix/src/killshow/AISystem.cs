/*
 * Owns the AIModel list that controllers add to and remove from by entity id.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// The input models of the entities, and the bots' controllers: their behaviour trees run
    /// while enabled, and their general cooldown runs down.
    /// </summary>
    public class AISystem
    {
        public ModelManager<AIModel> modelManager { get; private set; }

        public AISystem()
        {
            modelManager = new ModelManager<AIModel>();
        }

        public AIModel CreateModel(AIController controller, int id)
        {
            var model = new AIModel { id = id, controller = controller };
            modelManager.AddModel(model);
            return model;
        }

        public AIModel GetModel(int id)
        {
            return modelManager.GetModel(id);
        }

        public void RemoveModel(int id)
        {
            modelManager.RemoveModel(id);
        }

        public void DisableAll()
        {
            // Models whose controller was unset are skipped.
            for (int i = 0; i < modelManager.models.Count; i++)
            {
                AIController controller = modelManager.models[i].controller;
                if (controller != null)
                {
                    controller.Disable();
                }
            }
        }

        public void Clear()
        {
            // Trees are stopped before the models are dropped, so no controller keeps running on a
            // model no longer in the manager.
            DisableAll();
            modelManager.Clear();
        }

        public void UpdateSystem()
        {
            for (int i = 0; i < modelManager.models.Count; i++)
            {
                AIController controller = modelManager.models[i].controller;
                if (controller != null && controller.isEnabled)
                {
                    // Counts down by frame time and stops at 0: 0.5 with 0.2-second frames goes
                    // 0.3, 0.1, 0.
                    controller.generalCooldown = Mathf.Max(controller.generalCooldown - Time.deltaTime, 0f);
                }
            }
        }
    }
}
