// Stand-in for Unity's ARKit plugin (UnityEngine.XR.iOS): ARCamera, the device camera of an AR
// frame. There is no AR session here; the first commit's AR types
// (001_Zaltanix/src/UnityEngine/UI/Extensions/Assembly-CSharp.part_02.cs) only name it as a field.
namespace UnityEngine.XR.iOS
{
    public struct ARCamera
    {
    }
}
