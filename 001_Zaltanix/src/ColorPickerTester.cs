using UnityEngine;
  using UnityEngine.UI;   //Required for UI elements
  using UnityEngine.Events;   //Required for UnityEvents
  
  /// <summary>
  /// The listener fires only on later changes, so Start also applies the current color once.
  /// Reading renderer.material gives this object its own material instance.
  /// </summary>
  public class ColorPickerTester : MonoBehaviour
  {
      public Renderer renderer;       //Assign a renderer, to have material access
      public ColorPicker picker;      //The color picker
  
      // Use this for initialization
      void Start()
      {
          //register a Event-Listener 
          picker.onValueChanged.AddListener((color) => 
          {
              //whenever the color changes, change the material as well
              renderer.material.color = color;
          });
          //initially color the renderer with the picker's current color
          renderer.material.color = picker.CurrentColor;
  
      }
  
      // Update is called once per frame
      void Update()
      {
  
      }
  }
