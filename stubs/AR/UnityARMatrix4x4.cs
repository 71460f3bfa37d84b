// Stand-in for Unity's ARKit plugin (UnityEngine.XR.iOS): UnityARMatrix4x4, a transform as the
// native AR session hands it over. There is no AR session here; the first commit's AR types
// (001_Zaltanix/src/UnityEngine/UI/Extensions/Assembly-CSharp.part_02.cs) only name it as a field.
namespace UnityEngine.XR.iOS
{
    public struct UnityARMatrix4x4
    {
    }
}
