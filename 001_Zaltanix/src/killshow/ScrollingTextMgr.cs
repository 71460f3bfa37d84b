using UnityEngine;
using TMPro;

namespace zaltanix.killshow
{
/// <summary>
/// Moves the text vertically in a loop and copies text changes into a clone object.
/// </summary>
public class ScrollingTextMgr : MonoBehaviour
{
    public float ScrollSpeed = 1;
	public TextMeshProUGUI TextMeshProComponent;  
    public TextMeshProUGUI cloneTextObj;                                                  

    private RectTransform _textRectTransform;
    private bool _hasTextChanged = false;

    void Awake()
    {
        _textRectTransform = TextMeshProComponent.GetComponent<RectTransform>();
    }

    void OnEnable()
    {      
        // This is a global TMP event, so it is filtered to this component in OnTextChanged.
        TMPro.TMPro_EventManager.TEXT_CHANGED_EVENT.Add(OnTextChanged);
    }

    void OnDisable()
    {      
        TMPro.TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(OnTextChanged);
    }

    
    void OnTextChanged(Object obj)
    {     
        if (obj == TextMeshProComponent)
            _hasTextChanged = true;
    }

	public void StartAnimation()
    {	
		// Each call starts another coroutine, and all of them move the same transform.
		StartCoroutine(Animate());
    }


    System.Collections.IEnumerator Animate()
    {                  
		float height = _textRectTransform.rect.height;

		// save start position
        var startPosition = _textRectTransform.localPosition;

        // scroll position animation
        float scrollPosition = 0;

        while (true)
        {
            // The flag is never cleared, so once set, the height and clone are refreshed every
            // frame.
            if(_hasTextChanged)
            {                
                height = _textRectTransform.rect.height;

            	cloneTextObj.text = TextMeshProComponent.text;
            }            

            // animate
            _textRectTransform.localPosition = new Vector3(startPosition.x, -scrollPosition, startPosition.z);
            // The modulo wraps the offset back to 0 at one text height; a zero height keeps it at 0.
            scrollPosition = height > 0 ? (scrollPosition + ScrollSpeed * Time.deltaTime) % height : 0;
            yield return null;
        }

    }
}
}
