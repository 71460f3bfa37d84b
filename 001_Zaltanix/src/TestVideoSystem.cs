/*
 * Button handlers that forward preload and show requests to the injected VideoAdSystem, passing
 * the string TEST to ShowVideo.
 */
using UnityEngine;
using zaltanix.video;
using Zenject;

public class TestVideoSystem : MonoBehaviour
{
    [Inject] VideoAdSystem _videoAdSystem;

    public void OnPreloadVideoButtonClick()
    {
        _videoAdSystem.PreloadVideo();
    }

    public void OnShowVideoButtonClick()
    {
        _videoAdSystem.ShowVideo("TEST");
    }
}
