using BehaviorDesigner.Runtime;

namespace zaltanix.killshow
{
    /// <summary>
    /// A behaviour tree variable holding an entity; an entity converts to one, no entity to none.
    /// </summary>
    public class SharedEntityController : SharedVariable<EntityController>
    {
        public static implicit operator SharedEntityController(EntityController value)
        {
            return value == null ? null : new SharedEntityController { Value = value };
        }
    }
}
