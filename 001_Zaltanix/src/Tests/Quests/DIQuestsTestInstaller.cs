/*
 * Zenject installer for the quests test scene. It binds a message bus; factories that build Quest
 * and QuestGroup from static and dynamic model pairs; the game models; the scene's controllers and
 * menu; the quest warehouses; and QuestsSystem. The dynamic model is bound under the "localplayer"
 * id, so consumers must request it with that id. Each Bind call uses AsSingle, so every resolve of
 * one of those contracts returns one shared instance.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Game;
using Zaltanix.Messaging;
using UnityEngine;
using Zenject;

namespace Zaltanix.Tests.Quests
{
	public class DIQuestsTestInstaller : MonoInstaller
	{
		[SerializeField]
		private QuestsGroupController _questsGroupController;
		[SerializeField]
		private QuestController _questController;
		[SerializeField]
		private QuestsMenu _questsMenu;

		public override void InstallBindings()
		{
			Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();
			Container.BindFactory<QuestStaticModel, QuestDynamicModel, Quest, Quest.Factory>();
			Container.BindFactory<QuestGroupStaticModel, QuestGroupDynamicModel, QuestGroup, QuestGroup.Factory>();
			Container.Bind<IGameStaticModel>().To<GameStaticModel>().AsSingle();
			Container.Bind<IGameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().AsSingle();

			// These three come from serialized scene references rather than being created by the
			// container.
			Container.Bind<QuestsGroupController>().FromInstance(_questsGroupController).AsSingle();
			Container.Bind<QuestController>().FromInstance(_questController).AsSingle();
			Container.Bind<QuestsMenu>().FromInstance(_questsMenu).AsSingle();

			Container.Bind<IWarehouse<Quest>>().To<QuestsWarehouse>().AsSingle();
			Container.Bind<IWarehouse<QuestGroup>>().To<QuestsGroupsWarehouse>().AsSingle();

			Container.Bind<QuestsSystem>().AsSingle();

			Container.Bind<GameStaticModel>().AsSingle();
			Container.Bind<GameDynamicModel>().AsSingle();
		}
	}
}
