/*
 * Zenject installer that binds the inspector-assigned settings asset and scene ChatController as
 * singletons and maps IChatMessage creation to ChatMessage.
 */
using UnityEngine;
using Zenject;
using zaltanix.core.model;
using zaltanix.json;
using zaltanix.kernel;
using Newtonsoft.Json.Serialization;

namespace zaltanix.core.game.chat
{
    public class DIChatInstaller : MonoInstaller
    {
        public ChatSettings chatSettings;

        public ChatController chatController;

        public override void InstallBindings()
        {
            Container.Bind<ChatSettings>().FromInstance(chatSettings).AsSingle();
            // Binding all interfaces lets Zenject call Initialize and Dispose on the scene
            // instance.
            Container.BindAllInterfacesAndSelf<ChatController>().To<ChatController>().FromInstance(chatController).AsSingle();
            Container.BindFactory<IChatMessage, ChatMessageFactory>().To<ChatMessage>();
        }
    }
}
