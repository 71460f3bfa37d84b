namespace Zaltanix.Lang
{
    /// <summary>
    /// Base of the open enums: each value is a static instance with a name, compared by
    /// reference.
    /// </summary>
    public abstract class EnumBaseType
    {
        public string name { get; private set; }

        protected EnumBaseType(string name)
        {
            this.name = name;
        }

        public abstract EnumBaseType GetDefaultValue();

        public override string ToString()
        {
            return name;
        }
    }
}
