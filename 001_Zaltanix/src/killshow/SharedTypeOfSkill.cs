using BehaviorDesigner.Runtime;

namespace zaltanix.killshow
{
    /// <summary>
    /// A behaviour tree variable holding a skill slot; a value converts to one.
    /// </summary>
    public class SharedTypeOfSkill : SharedVariable<ESkillType>
    {
        public static implicit operator SharedTypeOfSkill(ESkillType value)
        {
            return new SharedTypeOfSkill { Value = value };
        }
    }
}
