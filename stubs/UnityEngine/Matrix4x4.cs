// Stand-in for the Unity engine (UnityEngine): Matrix4x4, a 4x4 matrix; the project only declares
// fields of it and reads no entry.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4
    {
    }
}
