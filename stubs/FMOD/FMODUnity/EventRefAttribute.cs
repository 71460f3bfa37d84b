// Stand-in for FMOD's Unity integration (FMODUnity): EventRef, which marks a string field as the
// path of a sound event ("event:/...") for the editor.
using System;
using UnityEngine;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : PropertyAttribute
    {
    }
}
