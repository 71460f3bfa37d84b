/*
 * Loading screen that spins its icon 100 degrees per second around the z axis every frame.
 */
namespace zaltanix.killshow
{
using UnityEngine;
using Zaltanix.Core.Game.Utils;
using Zenject;

public class KillShowDefaultLoadingScreen : zaltanix.corebase.LoadingScreen {

    public RectTransform loadingIconTransform;
    
    private void Update()
    {
          loadingIconTransform.Rotate(Vector3.forward * 100 * Time.deltaTime);
    }

}
}
