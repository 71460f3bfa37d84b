using System.Collections.Generic;

namespace zaltanix.killshow
{
    /// <summary>
    /// What an entity plays: one main action (idle, a skill, death...) owned by the skill use that
    /// started it, and the actions of the states it is in (stunned, burned...), beside it. The
    /// mesh's actions are kept by type.
    /// </summary>
    public class AnimationModel : IModelType
    {
        public int id { get; set; }
        public EntityModel entityModel;
        public AnimationController controller;
        public ActionModel mainActionModel;
        public SkillUseModel skillUseModel;
        public List<ActionModel> activeActionModels = new List<ActionModel>();
        public Dictionary<ActionModel.eType, ActionModel> actionsByType = new Dictionary<ActionModel.eType, ActionModel>();

        public ActionModel GetActionByType(ActionModel.eType type)
        {
            ActionModel action;
            if (!actionsByType.TryGetValue(type, out action))
            {
                // A mesh without this action plays an empty one.
                action = new ActionModel
                {
                    type = type,
                    audioEvents = new AudioEventModel[0], endEvents = new EndEventModel[0],
                    functionEvents = new FunctionEventModel[0], fxEvents = new FxEventModel[0],
                    gameObjectEvents = new GameObjectEventModel[0], hitEvents = new HitEventModel[0],
                    materialEvents = new MaterialEventModel[0], transformEvents = new TransformEventModel[0]
                };
                action.SortEvents();
                actionsByType[type] = action;
            }
            return action;
        }
    }
}
