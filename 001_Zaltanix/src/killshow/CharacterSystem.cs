/*
 * Keeps a registry of character models and builds character and entity models from template ids.
 * It also runs death and respawn for characters in battle. Creation is two steps:
 * CreateCharacterModelByID builds the model and its arsenal cards, then CreateCharacterEntityModel
 * turns it into a battle entity with ordered skills. DieCharacter and RespawnCharacter mirror each
 * other. Death disables the collider and removes the entity from HideSystem. Respawn moves it to
 * its team spawn, re-enables the collider and adds it back.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using zaltanix.core.model;
using zaltanix.corebase;
using zaltanix.killshow.sound;

namespace zaltanix.killshow
{
	public class CharacterSystem
	{
		[Inject]
		GameStaticModel _gameStaticModel;
		[Inject (Id = "localplayer")]
		GameDynamicModel _gameDynamicModel;
		[Inject]
		BattleController _battleController;
		[Inject]
		AnimationSystem _animationSystem;
		[Inject]
		EntitySystem _entitySystem;
		[Inject]
		InputSystem _inputSystem;
		[Inject]
		BattleConfig _battleConfig;
		[Inject]
		HideSystem _hideSystem;
		[Inject]
		ServerBattleController _serverBattleController;
		[Inject]
		LobbySystem _lobbySystem;

		public CharacterSystem()
		{
			// Only plain collections are built here; the injected fields are filled by Zenject
			// after construction and are not yet usable in the constructor.
			characterFromId = new Dictionary<int, CharacterController>();
			characterFromRoomPlayerId = new Dictionary<int, CharacterController>();
			modelManager = new ModelManager<CharacterModel>();
		}


		#region Properties
		public Dictionary<int, CharacterController> characterFromId { get; private set;}
		public Dictionary<int, CharacterController> characterFromRoomPlayerId { get; private set; }
		public ModelManager<CharacterModel> modelManager { get; private set; }
		#endregion
		//registra o personaqgem no gerenciador de personagens (características comuns)
		public void AddModel(CharacterModel model){
			modelManager.AddModel(model);
		}

		public CharacterModel GetModel(int id)
		{
			return modelManager.GetModel(id);
		}

		public void RemoveModel(int id)
		{
			modelManager.RemoveModel(id);
		}

		#region Model
		#endregion

		#region Functions
		internal void DieCharacter(HealthModel deadHealthModel)
		{
			_animationSystem.PlayMainAction(deadHealthModel.id, ActionModel.eType.Dead);
			var deadEntityModel = deadHealthModel.entityModel;
			var controller = deadEntityModel.controller;
			controller.collider.enabled = false;
			// The local player's attack model id is the reference for deciding whether a kill
			// involves the local player.
			int targetId = _inputSystem.localCharacterAttackModel.id;
			var killerEntityModel =  _entitySystem.GetModel(deadHealthModel.killerId);
			// If no entity is found for killerId, no kill is counted or reported, but the rest of
			// the death handling still runs.
			if (killerEntityModel != null){
				killerEntityModel.kills.Value++;
				// Only kills where the local character is the killer or the victim are reported to
				// the server; bots are reported with the user id "bot".
				if ( killerEntityModel.id == targetId || deadHealthModel.id == targetId){
					RoomPlayerModel deadRoomPlayerModel =  _lobbySystem.model.playersByRoomPlayerId[deadEntityModel.roomPlayerId];
					string deadUserId;
					if (deadRoomPlayerModel.isBot)
						deadUserId = "bot";
					else
						deadUserId = deadRoomPlayerModel.userId;

					RoomPlayerModel killerRoomPlayerModel =  _lobbySystem.model.playersByRoomPlayerId[killerEntityModel.roomPlayerId];
					string killerUserId;
					if (killerRoomPlayerModel.isBot)
						killerUserId = "bot";
					else
						killerUserId = killerRoomPlayerModel.userId;

				RoomPlayerModel localRoomPlayerModel =  _lobbySystem.model.playersByRoomPlayerId[_inputSystem.localCharacter.model.entityModel.roomPlayerId];
					_serverBattleController.KillReport(deadUserId, killerUserId);
				}
			}
			// The local kill counter is checked apart from the killer lookup above.
			if (deadHealthModel.killerId == targetId){
				_battleConfig.kills++;
			}
			// The entity leaves HideSystem on death; RespawnCharacter adds it back.
			_hideSystem.RemoveEntity(deadEntityModel);
			SoundData.UISound("event:/Sound/UI/crowd_kill", string.Empty);
		}

		internal void RespawnCharacter(HealthModel healthModel)
		{
			var animationModel = _animationSystem.GetModel(healthModel.id);
			// The animation controller is reset first, so the respawned character does not keep
			// the Dead action.
			animationModel.controller.Reset ();
			var entityModel = healthModel.entityModel;

			MapGameModeModel mapGameModeModel = _battleController.mapController.currentGameModeModel;
			// The spawn point is chosen by indexing teamSpawns with the entity's teamId.
			TeamSpawnsModel teamSpawnsModel = mapGameModeModel.teamSpawns [entityModel.teamId];
			Transform spawnTransform = teamSpawnsModel.respawn;

			healthModel.controller.cachedTransform.SetPositionAndRotation (spawnTransform.position, spawnTransform.rotation);
			// Clearing killerId to -1 keeps a stale killer from carrying over to the next death.
			healthModel.killerId = -1;
			EntityController entityController = entityModel.controller;
			entityController.collider.enabled = true;
			entityController.RegisterRevealer ();
			entityController.SetAsOriginalMaterial ();
            _hideSystem.AddEntity(entityModel);
		}

		public CharacterModel CreateCharacterModelByID(string id, string templateId, List<string> arsenalCardIds, int level)
		{
			CharacterStaticModel newStaticModel = (CharacterStaticModel)_gameStaticModel.GetCharacter(templateId);
			// The dynamic model is built locally from the given ids, not loaded from saved data.
			// Arsenal and level are set before the CharacterModel is constructed because the model
			// reads them.
			CharacterDynamicModel characterDynamicModel = new CharacterDynamicModelFake(id, templateId);
			characterDynamicModel.arsenal = arsenalCardIds;
			characterDynamicModel.level = level;

			// The character starts with no inventories.
			Dictionary<string, zaltanix.corebase.Inventory> inventories = new Dictionary<string, zaltanix.corebase.Inventory>();

			var config = (ConfigurationStaticModel)_gameStaticModel.GetConfiguration();

			
			CharacterModel characterModel = new CharacterModel(newStaticModel, characterDynamicModel, _gameStaticModel.GetLeveling(), inventories, config);

			// Each arsenal entry is a card template id; cards are created at the character's level
			// and added in arsenal order.
			for (int index = 0; index < characterModel.dynamicModel.arsenal.Count; index++)
			{
				string cardTemplateId = characterModel.dynamicModel.arsenal[index];
				CardModel cardModel = _entitySystem.CreateCardModelByTemplateID(cardTemplateId, characterDynamicModel.level);
				characterModel.arsenalCards.Add(cardModel);
			}

			return characterModel;
		}

		public EntityModel CreateCharacterEntityModel(int entityId, CharacterModel characterModel, int roomPlayerId, int teamId, bool isLocalTeam)
		{
			// HP and move speed come from the stat collection; the entity's moveSpeed is then set
			// again from the template's raw move_speed below.
			float hp = characterModel.GetStatValue(Zaltanix.RPG.Stats.StatType.MAX_HP);
			float moveSpeed = characterModel.GetStatValue (KillShowStatType.MOVE_SPEED);

			EntityModel entityModel = new EntityModel(hp, moveSpeed);
			entityModel.id = entityId;
			entityModel.roomPlayerId = roomPlayerId;
			entityModel.teamId = teamId;
			entityModel.isLocalTeam = isLocalTeam;
			entityModel.type = eEntityType.CHARACTER;
			entityModel.moveSpeed = characterModel.staticModel.move_speed;
			entityModel.aimMoveSpeed = characterModel.staticModel.aim_move_speed;

			int templateLevel = characterModel.Level;
			// sortIndex fixes the slot order: weapon 0, basic 1, ultimate 2. Arsenal cards take
			// slots 3 and 4, so with three cards only the first two are added. Arsenal skills use
			// each card's own level; the others use the character level.
			int sortIndex = 0;
			_entitySystem.AddSkill(entityModel, characterModel.staticModel.weapon_skill, ESkillType.Weapon, templateLevel, sortIndex++);
			_entitySystem.AddSkill(entityModel, characterModel.staticModel.basic_skill, ESkillType.Basic, templateLevel, sortIndex++);
			_entitySystem.AddSkill(entityModel, characterModel.staticModel.ultimate_skill, ESkillType.Ultimate, templateLevel, sortIndex++);
			foreach (CardModel cardModel in characterModel.arsenalCards)
			{
				if (sortIndex >= 5)
					break;
				_entitySystem.AddSkill(entityModel, cardModel.templateId, ESkillType.Arsenal, cardModel.level, sortIndex++);
			}

			return entityModel;
		}
		#endregion

	}
}
