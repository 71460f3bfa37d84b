using Ads;
using UnityEngine;

namespace zaltanix.video
{
    /// <summary>
    /// Rewarded video ads from the ad network: preloads one and shows it at a placement when the
    /// network has one ready.
    /// </summary>
    public class VideoAdSystem
    {
        public bool IsVideoLoaded { get; private set; }

        public void PreloadVideo()
        {
            AdNetwork.Load(loaded => IsVideoLoaded = loaded);
        }

        /// <summary>
        /// False when the network has no video ready to show.
        /// </summary>
        public bool ShowVideo(string placement)
        {
            if (!AdNetwork.IsReady(placement))
            {
                Debug.Log("#video# no video to show at " + placement);
                return false;
            }
            IsVideoLoaded = false;
            AdNetwork.Show(placement, watched => Debug.Log("#video# video at " + placement + (watched ? " watched" : " not watched")));
            return true;
        }
    }
}
