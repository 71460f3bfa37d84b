using System;
using System.Runtime.InteropServices;

namespace FMOD
{
    /// <summary>
    /// These enums are passed to native FMOD as int. Each member's value comes from its position,
    /// so inserting or reordering members shifts every value after it.
    /// </summary>
    public enum CHANNELORDER : int
    {
        DEFAULT = 0,       /* Left, Right, Center, LFE, Surround Left, Surround Right, Back Left, Back Right. */
        WAVEFORMAT,        /* Left, Right, Center, LFE, Back Left, Back Right, Surround Left, Surround Right (as per Microsoft .wav defaults). */
        PROTOOLS,          /* Left, Center, Right, Surround Left, Surround Right, LFE. */
        ALLMONO,           /* Mono, Mono, Mono, Mono, Mono, Mono, ... */
        ALLSTEREO,         /* Left, Right, Left, Right, Left, Right, ... */
        ALSA,              /* Left, Right, Surround Left, Surround Right, Center, LFE (as per Linux ALSA channel order). */

        /// <summary>
        /// MAX equals the number of real orderings before it (6); it is not an ordering itself.
        /// </summary>
        MAX,               /* Maximum number of channel orderings supported. */
    }

    public enum CHANNELCONTROL_TYPE : int
    {
        CHANNEL,
        CHANNELGROUP,
    }

    public enum CHANNELCONTROL_CALLBACK_TYPE : int
    {
        END,                /* Called when a sound ends. */
        VIRTUALVOICE,       /* Called when a voice is swapped out or swapped in. */
        SYNCPOINT,          /* Called when a syncpoint is encountered.  Can be from wav file markers. */
        OCCLUSION,          /* Called when the channel has its geometry occlusion value calculated.  Can be used to clamp or change the value. */

        /// <summary>
        /// MAX is 4, the count of callback types listed above it.
        /// </summary>
        MAX,                /* Maximum number of callback types supported. */
    }
    /// <summary>
    /// Special index values for the DSP chain of a channel or channel group.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CHANNELCONTROL_DSP_INDEX
    {
        /// <summary>
        /// These are negative so they can never clash with a real DSP position, which starts at 0.
        /// </summary>
        public const int HEAD = -1;        /* Head of the DSP chain.  Equivalent of index 0. */
        public const int FADER = -2;       /* Built in fader DSP. */
        public const int TAIL = -3;        /* Tail of the DSP chain.  Equivalent of index FMOD_Channel_GetNumDSPs. */
    }


    /// <summary>
    /// Structure describing a point in 3D space.  Measured in meters by default.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VECTOR
    {
        public float x;             /* < X co-ordinate in 3D space. */
        public float y;             /* < Y co-ordinate in 3D space. */
        public float z;             /* < Z co-ordinate in 3D space. */
    }
    /// <summary>
    /// Structure describing a position, velocity and orientation.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ATTRIBUTES_3D
    {
        public VECTOR position;    /* < The position of the object. */
        public VECTOR velocity;    /* < The velocity vector of the object, measured in m/s. */
        public VECTOR forward;     /* < The forwards orientation of the object. Vector should be of unit length and perpendicular to the up vector. */
        public VECTOR up;          /* < The upwards orientation of the object.  Vector should be of unit length and perpendicular to the forward vector. */
    }
    /// <summary>
    /// A delegate handed to native code must be kept referenced from managed code. The garbage
    /// collector does not see native references and may collect it.
    /// </summary>
    public delegate float CB_3D_ROLLOFFCALLBACK(IntPtr channelraw, float distance);
    public delegate RESULT CHANNEL_CALLBACK(IntPtr channelraw, CHANNELCONTROL_TYPE controltype, CHANNELCONTROL_CALLBACK_TYPE type, IntPtr commanddata1, IntPtr commanddata2);

    /// <summary>
    /// The sequential layout keeps real before imag, so the struct matches a native pair of floats.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COMPLEX
    {
        public float real;
        public float imag;
    }

    public enum DEBUG_MODE : int
    {
        TTY,
        FILE,
        CALLBACK,
    }

    /// <summary>
    /// Receives log output when using the logging version of FMOD.
    /// </summary>
    public delegate RESULT DEBUG_CALLBACK(DEBUG_FLAGS flags, StringWrapper file, int line, StringWrapper func, StringWrapper message);

    /// <summary>
    /// These are bit flags. A plugged-in device that is also the preferred choice reports
    /// 0x00000003.
    /// </summary>
    [Flags]
    public enum DRIVER_STATE : uint
    {
        CONNECTED = 0x00000001,    /* Device is currently plugged in. */
        DEFAULT = 0x00000002,    /* Device is the users preferred choice. */
    }

    public enum DSPCONNECTION_TYPE : int
    {
        STANDARD,        /* A standard connection. Default. */
        SIDECHAIN,       /* A sidechain connection.  Generally used for ducking. */
        SEND,            /* A connection to another part of the DSP network.  Signal is not returned from the input.  Used for a send/return mechanism. */
        SEND_SIDECHAIN,  /* A send destined for a secondary input on the input unit - such as a sidechain or modulation input. */

        /// <summary>
        /// MAX is 4; it counts the connection types and is not a valid connection type.
        /// </summary>
        MAX,             /* Maximum number of DSPCONNECTION_TYPE types supported. */
    }

    public delegate RESULT ASYNCREADINFO_DONE_CALLBACK(IntPtr info, RESULT result);

    public delegate IntPtr DSP_ALLOC_FUNC (uint size, MEMORY_TYPE type, StringWrapper sourcestr);

    [StructLayout(LayoutKind.Sequential)]
    public struct DSP_BUFFER_ARRAY
    {
        /// <summary>
        /// Only the first numbuffers entries of each 32-slot array are meaningful.
        /// </summary>
        public int numbuffers;                        /* Out: Number of buffers.  Also the size of the following arrays. */
        /// <summary>
        /// ByValArray with SizeConst 32 stores the array inline in the struct. The managed array
        /// must hold exactly 32 elements when it is marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I4, SizeConst = 32)]
        public int[] buffernumchannels;                /* Out: Array of buffernumchannels entries.  Contains integer number of channels for each mixbuffer. */
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U4, SizeConst = 32)]
        public CHANNELMASK[] bufferchannelmask;               /* Out: Array of bufferchannelmask entries.  Contains channel masks for each mixbuffer. */
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.SysInt, SizeConst = 32)]
        public IntPtr[] buffers;                /* Out: Array of buffers. */
        public SPEAKERMODE speakermode;            /* Out: Speaker mode for all buffers in the buffers parameter. */
    }

    /// <summary>
    /// Channel mix matrix presets for simple stereo, mono, 5.1 and 7.1 setups.
    /// </summary>
    public enum DSP_CHANNELMIX_OUTPUT : int
    {
        DEFAULT = 0,     /* Leave speaker mix alone. */
        ALLMONO,         /* All input channels are mixed to output mono. */
        ALLSTEREO,       /* All input channels are mixed to output stereo. */
        ALLQUAD,         /* All input channels are mixed to output quad. */
        ALL5POINT1,      /* All input channels are mixed to output 5.1. */
        ALL7POINT1,      /* All input channels are mixed to output 7.1. */
        /// <summary>
        /// The presets run from DEFAULT = 0 to ALLLFE = 6.
        /// </summary>
        ALLLFE,          /* All input channels are mixed to output LFE. */
    }
    public enum DSP_CHORUS : int
    {
        MIX,
        RATE,
        DEPTH
    }

    /// <summary>
    /// DSP parameter enums give each parameter index by position. For example, THRESHOLD is 0 and
    /// LINKED is 6.
    /// </summary>
    public enum DSP_COMPRESSOR : int
    {
        THRESHOLD,
        RATIO,
        ATTACK,
        RELEASE,
        GAINMAKEUP,
        USESIDECHAIN,
        LINKED,
    }
    public enum DSP_CONVOLUTION_REVERB : int
    {
        IR,
        WET,
        DRY,
        LINKED,
    }


    /// <summary>
    /// DSP_STATE is passed by ref, so the callback works on the caller's state rather than a copy.
    /// </summary>
    public delegate RESULT DSP_CREATECALLBACK(ref DSP_STATE dsp_state);

    public delegate RESULT DSP_DFT_FFTREAL_FUNC(ref DSP_STATE dsp_state, int size, IntPtr signal, IntPtr dft, IntPtr window, int signalhop);
    public delegate RESULT DSP_DFT_IFFTREAL_FUNC(ref DSP_STATE dsp_state, int size, IntPtr dft, IntPtr signal, IntPtr window, int signalhop);

    public enum DSP_DISTORTION : int
    {
        LEVEL,
    }

    public enum DSP_ECHO : int
    {
        DELAY,
        FEEDBACK,
        DRYLEVEL,
        WETLEVEL,
    }
    public enum DSP_ENVELOPEFOLLOWER : int
    {
        ATTACK,
        RELEASE,
        ENVELOPE,
        USESIDECHAIN,
    }

    public enum DSP_FADER : int
    {
        GAIN,
    }
    public enum DSP_FFT : int
    {
        WINDOWSIZE,
        WINDOWTYPE,
        SPECTRUMDATA,
        DOMINANT_FREQ,
    }

    /// <summary>
    /// Values run from RECT = 0 to BLACKMANHARRIS = 5.
    /// </summary>
    public enum DSP_FFT_WINDOW : int
    {
        RECT,
        TRIANGLE,
        HAMMING,
        HANNING,
        BLACKMAN,
        BLACKMANHARRIS,
    }
    public enum DSP_FLANGE : int
    {
        MIX,
        DEPTH,
        RATE,
    }
    public delegate void DSP_FREE_FUNC(IntPtr ptr, MEMORY_TYPE type, StringWrapper sourcestr);
    public delegate RESULT DSP_GETBLOCKSIZE_FUNC(ref DSP_STATE dsp_state, ref uint blocksize);
    /// <summary>
    /// The out widths must match native exactly: a 64-bit clock and 32-bit offset and length.
    /// </summary>
    public delegate RESULT DSP_GETCLOCK_FUNC(ref DSP_STATE dsp_state, out UInt64 clock, out UInt32 offset, out UInt32 length);

    public delegate RESULT DSP_GETLISTENERATTRIBUTES_FUNC(ref DSP_STATE dsp_state, ref int numlisteners, IntPtr attributes);

    public delegate RESULT DSP_GETPARAM_BOOL_CALLBACK(ref DSP_STATE dsp_state, int index, ref bool value, IntPtr valuestr);

    public delegate RESULT DSP_GETPARAM_DATA_CALLBACK(ref DSP_STATE dsp_state, int index, ref IntPtr data, ref uint length, IntPtr valuestr);

    public delegate RESULT DSP_GETPARAM_FLOAT_CALLBACK(ref DSP_STATE dsp_state, int index, ref float value, IntPtr valuestr);

    public delegate RESULT DSP_GETPARAM_INT_CALLBACK(ref DSP_STATE dsp_state, int index, ref int value, IntPtr valuestr);

    public delegate RESULT DSP_GETSAMPLERATE_FUNC(ref DSP_STATE dsp_state, ref int rate);

    public delegate RESULT DSP_GETSPEAKERMODE_FUNC(ref DSP_STATE dsp_state, ref int speakermode_mixer, ref int speakermode_output);

    public delegate RESULT DSP_GETUSERDATA_FUNC(ref DSP_STATE dsp_state, out IntPtr userdata);
    public enum DSP_HIGHPASS : int
    {
        CUTOFF,
        RESONANCE,
    }
    public enum DSP_HIGHPASS_SIMPLE : int
    {
        CUTOFF,
    }
    public enum DSP_ITECHO : int
    {
        WETDRYMIX,
        FEEDBACK,
        LEFTDELAY,
        RIGHTDELAY,
        PANDELAY
    }
    public enum DSP_ITLOWPASS : int
    {
        CUTOFF,
        RESONANCE,
    }
    public enum DSP_LIMITER : int
    {
        RELEASETIME,
        CEILING,
        MAXIMIZERGAIN,
        MODE
    }


    public delegate void DSP_LOG_FUNC(DEBUG_FLAGS level, StringWrapper file, int line, StringWrapper function, StringWrapper format);
    public enum DSP_LOWPASS : int
    {
        CUTOFF,
        RESONANCE,
    }
    public enum DSP_LOWPASS_SIMPLE : int
    {
        CUTOFF,
    }
}
