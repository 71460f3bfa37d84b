// Stand-in for JetBrains' code annotations (JetBrains.Annotations): CanBeNull, which tells code
// analysis that a value may be null. It changes nothing at run time.
using System;

namespace JetBrains.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}
