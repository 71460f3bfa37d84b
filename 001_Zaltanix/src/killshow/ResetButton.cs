/*
 * Button handler that asks the injected RestartManager to restart.
 */
namespace zaltanix.killshow
{
	using zaltanix.kernel;
	using UnityEngine;
	using Zenject;

	public class ResetButton : MonoBehaviour
	{
		[Inject] private RestartManager restartManager;

		public void OnResetClick()
		{
			restartManager.Restart();
		}
	}
}
