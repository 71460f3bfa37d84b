  using UnityEngine.UI;
  
  /// <summary>
  /// RequireComponent makes sure the Image fetched in Awake exists. picker must be assigned in the
  /// Inspector, since Awake adds the listener to it.
  /// </summary>
  [UnityEngine.RequireComponent(typeof(Image))]
  public class ColorImage : UnityEngine.MonoBehaviour
  {
      public ColorPicker picker;  //assign your colorpicker in the inspector
      private Image image;
  
      // Use this for initialization
      void Awake()
      {
          //get the graphic component
          image = GetComponent<Image>();
          //hook up the Event
          picker.onValueChanged.AddListener(ColorChanged);
      }
  
      //whenever a new color is picked
      void ColorChanged(UnityEngine.Color newColor){
          //assign the color
          image.color = newColor;
      }
  
      //should the gameObject get destroyed, remove the Listener from the event
      void OnDestroy(){
          picker.onValueChanged.RemoveListener(ColorChanged);
      }
  }
