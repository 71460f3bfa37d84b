/*
 * Static UI helpers: notification constants, world-to-canvas conversion, screen diagonal and
 * quality-level selection by name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace zaltanix.killshow
{
public static class UIUtil
{
	public const string NOTIFICATION_PREFAB = "Notification-KillShow";
	public const float NOTIFICATION_LIFETIME = 3.5f;
	public const string GUEST_NICK = "guest";

	public static Vector2 WorldToCanvasPosition(Camera camera, RectTransform canvasRect, Vector3 position)
	{
		Vector3 viewportPosition = camera.WorldToViewportPoint(position);
		// Maps viewport 0..1 to offsets from the canvas centre: viewport x 0.5 gives 0, and 0
		// gives −width/2.
		Vector2 canvasPosition = new Vector2((viewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f),
			(viewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f));

		return canvasPosition;
	}

	public static float DeviceDiagonalSizeInInches()
	{
		float screenWidth = Screen.width / Screen.dpi;
		float screenHeight = Screen.height / Screen.dpi;
		// e.g. 1920×1080 at 480 dpi is 4 × 2.25 inches, a diagonal of about 4.59.
		float diagonalInches = Mathf.Sqrt (Mathf.Pow (screenWidth, 2) + Mathf.Pow (screenHeight, 2));

		Debug.Log("Getting device inches: " + diagonalInches);

		return diagonalInches;
	}

	public static void SetQualityLevel(string qualityLevel)
	{
		var qualityLevels = QualitySettings.names;
		for (var i = 0; i < qualityLevels.Length; i++)
		{
			var level = qualityLevels[i];
			// Exact, case-sensitive match on the first equal name; an unknown name leaves the
			// quality level unchanged.
			if (level == qualityLevel)
			{
				QualitySettings.SetQualityLevel(i, false);
				break;
			}
		}
	}
}
}
