using BehaviorDesigner.Runtime;

namespace zaltanix.killshow
{
    /// <summary>
    /// A behaviour tree variable holding an arsenal card kind; a value converts to one.
    /// </summary>
    public class SharedTypeOfArsenal : SharedVariable<TYPE_ARSENAL>
    {
        public static implicit operator SharedTypeOfArsenal(TYPE_ARSENAL value)
        {
            return new SharedTypeOfArsenal { Value = value };
        }
    }
}
