/*
 * Non-dismissable loading popup with title and description text and an icon spun at 100 degrees
 * per second in Update.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace zaltanix.killshow
{
	public class WaitPopup : KillShowBasicPopup
	{
		public TextMeshProUGUI title;
		public TextMeshProUGUI descriptionLabel;
		public RectTransform loadingIconTransform;

		public void SetTitleText(string text)
		{
			title.text = text;
		}

		public void SetDescriptionText(string text)
		{
			descriptionLabel.text = text;
		}

		/// <summary>
		/// Left empty, so tapping the backdrop does nothing here.
		/// </summary>
		public override void OnPopupBackgroundClick()
		{
		
		}

		void Update()
		{
			loadingIconTransform.Rotate(Vector3.forward * 100 * Time.deltaTime);
		}
	}
}
