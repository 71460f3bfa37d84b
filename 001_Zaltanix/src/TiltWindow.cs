using UnityEngine;

/// <summary>
/// Attach to a child of the second camera to make the object tilt based on the mouse position.
/// </summary>

public class TiltWindow : MonoBehaviour
{
	public Vector2 range = new Vector2(5f, 3f);

	Transform mTrans;
	Quaternion mStart;
	Vector2 mRot = Vector2.zero;

	void Start() { mTrans = transform; mStart = mTrans.localRotation; }

	void Update ()
	{
		Vector3 pos = Input.mousePosition;
		float halfWidth = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;
      
		// Maps the mouse to -1..1 from the screen center. On an 800-wide screen, x = 600 gives
		// (600 - 400) / 400 = 0.5.
		float x = Mathf.Clamp((pos.x - halfWidth) / halfWidth, -1.0f, 1.0f);
		float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight, -1f, 1f);

		mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

		// Tilt stays relative to the start rotation. At full deflection it is 5 degrees about y
		// and 3 about x.
		mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
	}
}
