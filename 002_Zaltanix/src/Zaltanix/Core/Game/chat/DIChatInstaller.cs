using UnityEngine;
using Zenject;
using chronos;
using zaltanix.core.view;
using zaltanix.core.controller;
using zaltanix.core.model;
using zaltanix.core.controller.room;
using zaltanix.core.controller.tv;
using zaltanix.core.model.player;
using zaltanix.analytics;
using zaltanix.json;
using zaltanix.kernel;
using zaltanix.core.service;
using zaltanix.core.model.factory;
using Newtonsoft.Json.Serialization;
using zaltanix.core.util;
using zaltanix.core.controller.game.boss;
using zaltanix.core.projectile;
using zaltanix.core.components;
using zaltanix.core.controller.game.replay;
using zaltanix.core.model.game.enemy;

namespace zaltanix.core.game.chat
{
    public class DIChatInstaller : MonoInstaller
    {
        public ChatSettings chatSettings;

        public ChatController chatController;

        public override void InstallBindings()
        {
            Container.Bind<ChatSettings>().FromInstance(chatSettings).AsSingle();
            // The injected instance must be the scene ChatController, so the MonoBehaviour
            // callbacks and the IInitializable and IDisposable hooks reach the same object.
            Container.BindAllInterfacesAndSelf<ChatController>().To<ChatController>().FromInstance(chatController).AsSingle();
            // Every IChatMessage created by ChatMessageFactory is a new ChatMessage.
            Container.BindFactory<IChatMessage, ChatMessageFactory>().To<ChatMessage>();
        }
    }
}
