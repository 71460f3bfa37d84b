// Stand-in for the video ad network's SDK: the network never has an ad to show, so a load finds
// none and a show shows nothing.
using System;

namespace Ads
{
    public static class AdNetwork
    {
        /// <summary>
        /// Asks for an ad; onLoaded tells whether one came.
        /// </summary>
        public static void Load(Action<bool> onLoaded)
        {
            onLoaded(false);
        }

        public static bool IsReady(string placement)
        {
            return false;
        }

        /// <summary>
        /// onFinished tells whether an ad was watched to its end.
        /// </summary>
        public static void Show(string placement, Action<bool> onFinished)
        {
            onFinished(false);
        }
    }
}
