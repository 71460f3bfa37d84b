// Stand-in for the ColorPicker UI asset: ColorPicker, a colour chooser whose current colour its
// listeners hear of when it changes. Its event type is the first commit's fragment of the asset
// (001_Zaltanix/src/ColorChangedEvent.cs, compiled here).
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
    public ColorChangedEvent onValueChanged = new ColorChangedEvent();

    [SerializeField]
    private Color m_Color = Color.white;

    public Color CurrentColor
    {
        get { return m_Color; }
        set
        {
            if (m_Color != value)
            {
                m_Color = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
