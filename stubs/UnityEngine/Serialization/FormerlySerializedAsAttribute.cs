// Stand-in for the Unity engine (UnityEngine.Serialization): the namespace that the game's files
// name; FormerlySerializedAs, the old name of a renamed serialized field, is put on none of them.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
