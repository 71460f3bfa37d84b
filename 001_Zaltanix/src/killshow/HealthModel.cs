using Zaltanix.RPG.Stats;

namespace zaltanix.killshow
{
    /// <summary>
    /// An entity's life: the HP and MAX_HP stats of its entity model, who hit it last (-1 for
    /// nobody) and, once dead, the seconds left before it comes back.
    /// </summary>
    public class HealthModel : IModelType
    {
        public int id { get; set; }
        public EntityModel entityModel;
        public HealthController controller;
        public Stat currentHpStat;
        public Stat maxHpStat;
        public int killerId = -1;
        public float respawnTimeLeft;
    }
}
