using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    public static class LanguageUtil
    {
        /// <summary>
        /// The language the device is set to.
        /// </summary>
        public static SystemLanguage GetDeviceLanguage()
        {
            return Application.systemLanguage;
        }
    }
}
