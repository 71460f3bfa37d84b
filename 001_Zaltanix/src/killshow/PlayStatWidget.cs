/*
 * Holds a name label and a value label for one play statistic, which callers fill; Show and Hide
 * only toggle the object.
 */
namespace zaltanix.killshow
{
	using Zaltanix.Core.Game.AssetsProviders;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Zenject;

	public class PlayStatWidget : MonoBehaviour
	{
		public TextMeshProUGUI nameLabel;
		public TextMeshProUGUI valueLabel;

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
