/*
 * Lists platforms with implicit ordinals, from Windows at 0 to MaryTTS at 8.
 */
using UnityEngine;

namespace Crosstales.Common.Model.Enum
{
    /// <summary>Available platforms.</summary>
    public enum Platform
    {
        Windows,
        OSX,
        Linux,
        IOS,
        Android,
        WSA,
        Web,
        Unsupported,
        MaryTTS
    }
}
