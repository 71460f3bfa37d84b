using System.Collections.Generic;

namespace zaltanix.killshow
{
    /// <summary>
    /// What an entity sees: the ids of the entities within its sight radius and line of sight,
    /// as of the last update.
    /// </summary>
    public class SightModel : IModelType
    {
        public int id { get; set; }
        public EntityModel entityModel;
        public SightController controller;
        public float radius;
        public HashSet<int> visibleIds = new HashSet<int>();

        public bool CanSee(int entityId)
        {
            return visibleIds.Contains(entityId);
        }
    }
}
