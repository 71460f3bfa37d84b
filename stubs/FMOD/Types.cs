// Stand-in for FMOD's low-level C# wrapper (namespace FMOD): the result code and the types that
// the first commit's fragment of that wrapper (002_Zaltanix/src/FMOD/AL.cs) names in its
// delegates and structs. No native library stands behind them, so they carry no values.
using System;

namespace FMOD
{
    /// <summary>What every FMOD call answers.</summary>
    public enum RESULT : int
    {
        OK,
        ERR_INVALID_HANDLE
    }

    /// <summary>The state a native DSP callback receives; there is no DSP here.</summary>
    public struct DSP_STATE
    {
    }

    /// <summary>A native string handed to a callback; no native code calls back here.</summary>
    public struct StringWrapper
    {
    }

    public enum SPEAKERMODE : int
    {
    }

    [Flags]
    public enum CHANNELMASK : uint
    {
    }

    [Flags]
    public enum MEMORY_TYPE : uint
    {
    }

    [Flags]
    public enum DEBUG_FLAGS : uint
    {
    }
}
