/*
 * Boot task that sets the chat region from the device language and then completes at once.
 */
using Zaltanix.Core.Game.Utils;
using UnityEngine;
using Zenject;

namespace zaltanix.game
{
    public class TaskInitRegionChat : zaltanix.taskmanager.Task
    {
        [Inject] global::zaltanix.core.game.chat.ChatController _chatController;

        protected override void DoStart()
        {
            SystemLanguage deviceLanguage = LanguageUtil.GetDeviceLanguage();
            // The region is the enum name of the language, for example SystemLanguage.English
            // becomes "English".
            string langStr = deviceLanguage.ToString();
            _chatController.chatRegion = langStr;
            Complete();
        }
    }
}
