/*
 * Zenject factory that DIChatInstaller binds to build ChatMessage instances as IChatMessage.
 */
using UnityEngine;
using Zenject;

namespace zaltanix.core.game.chat
{
    public class ChatMessageFactory : Factory<IChatMessage>
    {
        
    }



}
