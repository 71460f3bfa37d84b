/*
 * Declares a serializable UnityEvent carrying a Color, so the inspector can wire listeners.
 */
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
  
[Serializable]
public class ColorChangedEvent : UnityEvent<Color>
{
}
