// Stand-in for FMOD Studio (FMOD.Studio): Bus, a handle to a mixer bus of the sound banks. A handle
// got from FMODUnity.RuntimeManager.GetBus reads and sets its bus's mute state; a default handle
// (new Bus()) belongs to no bus and answers ERR_INVALID_HANDLE. Nothing is heard either way.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public struct Bus
    {
        private static readonly Dictionary<string, bool> s_Muted = new Dictionary<string, bool>();

        private readonly string m_Path;

        internal Bus(string path)
        {
            m_Path = path;
        }

        public RESULT getMute(out bool mute)
        {
            mute = false;
            if (m_Path == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            s_Muted.TryGetValue(m_Path, out mute);
            return RESULT.OK;
        }

        public RESULT setMute(bool mute)
        {
            if (m_Path == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            s_Muted[m_Path] = mute;
            return RESULT.OK;
        }
    }
}
