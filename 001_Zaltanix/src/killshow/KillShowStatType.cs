using Zaltanix.RPG.Stats;

namespace zaltanix.killshow
{
    /// <summary>
    /// The stats of a battle entity besides HP and MAX_HP. DMG_BOOST multiplies the damage an
    /// entity deals (1 is none), DMG_REDUCTION is the fraction of damage it does not take.
    /// </summary>
    public class KillShowStatType : StatType
    {
        public static readonly KillShowStatType MOVE_SPEED = new KillShowStatType("MOVE_SPEED");
        public static readonly KillShowStatType DMG_REDUCTION = new KillShowStatType("DMG_REDUCTION");
        public static readonly KillShowStatType DMG_BOOST = new KillShowStatType("DMG_BOOST");

        public KillShowStatType(string name) : base(name)
        {
        }
    }
}
