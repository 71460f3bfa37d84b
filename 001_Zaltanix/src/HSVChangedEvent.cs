using UnityEngine.Events;   //Required for UnityEvents
using UnityEngine.UI;   //Required for UI elements
using UnityEngine;
  
/// <summary>
/// Non-generic subclass of UnityEvent with three float arguments, so listeners can be attached to
/// it.
/// </summary>
public class HSVChangedEvent : UnityEvent<float, float, float>
{
}
