// Stand-in for FMOD's Unity integration (FMODUnity): RuntimeManager, the entry to the sound system.
// There are no sound banks and no output: one-shot events play nothing; buses keep their mute
// state (FMOD.Studio.Bus).
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
        }

        public static void PlayOneShotAttached(string path, GameObject gameObject)
        {
        }

        public static Bus GetBus(string path)
        {
            return new Bus(path);
        }
    }
}
