using System.Collections.Generic;

namespace zaltanix.killshow
{
    /// <summary>
    /// What an entity plays: one main action (idle, a skill, death...) owned by the skill use that
    /// started it, and the actions of the states it is in (stunned, burned...).
    /// </summary>
    public class AnimationModel : IModelType
    {
        public int id { get; set; }
        public EntityModel entityModel;
        public AnimationController controller;
        public ActionModel mainActionModel;
        public SkillUseModel skillUseModel;
        public List<ActionModel> stateActionModels = new List<ActionModel>();
    }
}
