using UnityEngine;

/// <summary>
/// Has no behaviour at all; both Unity callbacks are empty.
/// </summary>
public class MessageBusTester : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
