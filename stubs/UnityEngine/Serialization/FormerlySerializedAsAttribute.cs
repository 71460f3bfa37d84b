// Stand-in for the Unity engine (UnityEngine.Serialization): FormerlySerializedAs, the old name
// of a renamed serialized field. Nothing is deserialized here, so it only describes.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
            this.oldName = oldName;
        }

        public string oldName { get; }
    }
}
