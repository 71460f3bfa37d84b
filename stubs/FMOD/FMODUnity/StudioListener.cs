// Stand-in for FMOD's Unity integration (FMODUnity): StudioListener, the component whose position
// 3D sounds are heard from. Nothing is heard here, so it only exists to be turned on and off.
using UnityEngine;

namespace FMODUnity
{
    public class StudioListener : MonoBehaviour
    {
    }
}
