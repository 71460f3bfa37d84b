/*
 * Holds inspector references to one reward's title, icon and label. It has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace zaltanix.killshow
{
	public class BoxRewardWidget : MonoBehaviour
	{
		#region Inspector variables
		public TextMeshProUGUI title;
		public Image icon;
		public TextMeshProUGUI label;
		#endregion
	}
}
