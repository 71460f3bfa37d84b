/*
 * Registry and lifecycle manager for in-game entities. CreateEntity takes a pooled prefab,
 * registers its model by id and team, links the skills to the entity's attack and health models,
 * and places the entity in the scene. Removal is two-step: RequestRemoveEntity flags and queues a
 * model, and UpdateSystem removes it once it has no running skills. Removal tears down skill uses,
 * buffs and lookups, then returns the object to the pool. Clear resets everything between games.
 */
using System.Collections.Generic;
using Zaltanix.RPG.Stats;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

namespace zaltanix.killshow
{
    public class EntitySystem
    {
	    /// <summary>
	    /// Maps entity id to controller; AddEntity fills it, and RemoveEntity and Clear empty it.
	    /// </summary>
	    public Dictionary<int, EntityController> entityFromId { get; private set; }
        public ModelManager<EntityModel> modelManager { get; private set; }

        [Inject]
        GameController _gameController;

        [Inject]
        SkillSystem _skillSystem;

        [Inject]
        BuffSystem _buffSystem;

        [Inject]
        AnimationSystem _animationSystem;

        [Inject]
        InputSystem _inputSystem;

        [Inject]
        AttackSystem _attackSystem;

        [Inject]
        PathfindingSystem _pathfindingSystem;

        [Inject]
        LobbySystem _lobbySystem;

        [Inject]
        HealthSystem _healthSystem;

        [Inject]
        GameStaticModel _gameStaticModel;

        [Inject]
        HideSystem _hideSystem;

        /// <summary>
        /// Entities waiting for removal, plus a spare list swapped with it on each update, so
        /// postponed entries carry over without new allocations.
        /// </summary>
        List<EntityModel> _modelsToRemove = new List<EntityModel>();
        List<EntityModel> _previousModelsToRemove = new List<EntityModel>();
        /// <summary>
        /// Per-team model lists indexed by GetTeamIndex, so slot 0 holds map entities (team -1).
        /// </summary>
        List<List<EntityModel>> _teamEntities = new List<List<EntityModel>>();

        public EntitySystem()
        {
	        this.entityFromId = new Dictionary<int, EntityController>();
            this.modelManager = new ModelManager<EntityModel>();
        }

        #region BASE

        /// <summary>
        /// Takes the id from the owning player's nextEntityId counter and advances it, so ids run
        /// in order per player. The player must exist in the lobby model or the dictionary lookup
        /// throws.
        /// </summary>
        public EntityController CreateEntity(EntityModel model, string prefabName, Vector3 position, Quaternion rotation)
        {
            var player = _lobbySystem.model.playersByRoomPlayerId[model.roomPlayerId];
            var id = player.nextEntityId;
            ++player.nextEntityId;

            return CreateEntity(id, model, prefabName, position, rotation);
        }

        public EntityController CreateEntity(int entityId, EntityModel model, string prefabName,
            Vector3 position, Quaternion rotation)
        {
            // The id is set before registering, because AddModel and AddEntity key by model.id; a
            // repeated id makes entityFromId.Add throw.
            model.id = entityId;
            var entity = GameObjectPool.instance.getObject(prefabName).GetComponent<EntityController>();

            entity.collider.enabled = true;

            AddModel(model);
            AddEntity(entity, model);

            entity.SetAllModels(model.id);

            // Fetched after SetAllModels with the same id, then shared into every filled skill
            // slot.
            var attackModel = _attackSystem.GetModel(model.id);
            var healthModel = _healthSystem.GetModel(model.id);

            for (int i = 0; i < model.skillModels.Length; ++i)
            {
                var skillModel = model.skillModels[i];
                if (skillModel != null)
                {
	                skillModel.attack = attackModel;
	                skillModel.health = healthModel;
                }
            }

            // The root sits at the origin under the game transform. The spawn position and
            // rotation go on the move controller's transforms and on the rotation transform
            // instead.
            entity.rootTransform.SetParent(_gameController.gameTransform);
            entity.rootTransform.position = Vector3.zero;
            entity.rootTransform.localRotation = Quaternion.identity;

            var moveController = entity.entityReferences.moveController;
            moveController.cachedTransform.position = position;
            moveController.cachedTransform.localRotation = rotation;
            moveController.characterViewTransform.position = position;
            entity.rotationTransform.localRotation = rotation;

            if (model.type == eEntityType.CHARACTER)
            {
	            _hideSystem.AddEntity(model);
            }
            
            return entity;
        }

        /// <summary>
        /// Returns false for unknown ids and for models already queued. Otherwise it flags Removing
        /// and queues the model, which stays in entityFromId until ProcessRemoval removes it.
        /// </summary>
        public bool RequestRemoveEntity(int id)
        {
	        if (!entityFromId.ContainsKey(id))
	        {
		        return false;
	        }

	        var entity = entityFromId[id];
	        var model = entity.model;

	        if (_modelsToRemove.Contains(model))
	        {
		        return false;
	        }

            model.state.SetActive(EEntityState.Removing, true);
	        _modelsToRemove.Add(model);

	        return true;
        }

        public void AddEntity(EntityController entity, EntityModel model)
        {
            entityFromId.Add(model.id, entity);
        }

        /// <summary>
        /// Grows _teamEntities as needed: teamId 2 maps to index 3, so lists are added until there
        /// are four. teamId must be at least -1.
        /// </summary>
        public void AddModel(EntityModel model)
        {
            modelManager.AddModel(model);

            var index = GetTeamIndex(model.teamId);
            while (index >= _teamEntities.Count)
            {
                _teamEntities.Add(new List<EntityModel>());
            }

            var list = _teamEntities[index];
            list.Add(model);
        }

        public EntityModel GetModel(int id)
        {
            return modelManager.GetModel(id);
        }

        public void RemoveModel(int id)
        {
            modelManager.RemoveModel(id);
        }

        int GetTeamIndex(int teamId)
        {
	        //-1 for MAP
	        //0 for Team Index 0
	        //1 for Team Index 1
	        // etc.

	        return teamId + 1;
        }

        /// <summary>
        /// Returns the live list, or null for a team with no list yet. For example, with lists only
        /// for teams -1 and 0, teamId 1 gives null.
        /// </summary>
        public List<EntityModel> GetTeamEntities(int teamId)
        {
	        var index = GetTeamIndex(teamId);
	        if (index >= _teamEntities.Count)
	        {
		        return null;
	        }
	        else
	        {
		        return _teamEntities[index];
	        }
        }

        /// <summary>
        /// The slot index defaults to the skill type's integer value, which must fall within the
        /// five skill slots.
        /// </summary>
        public void AddSkill(EntityModel entityModel, string skillTemplateId, ESkillType skillType, int level)
        {
            AddSkill(entityModel, skillTemplateId, skillType, level, (int)skillType);
        }

        public void AddSkill(EntityModel entityModel, SkillModel skillModel, ESkillType skillType)
        {
            var index = (int)skillType;
            
            AddSkill(entityModel, skillModel, skillType, index);
        }
        
        public void AddSkill(EntityModel entityModel, string skillTemplateId, ESkillType skillType, int level, int index)
        {
            SkillModel skillModel = CreateSkillModelByTemplateID(skillTemplateId, level);

            AddSkill(entityModel, skillModel, skillType, index);
        }

        /// <summary>
        /// Overwrites any skill already in the slot and tells the skill its index and type.
        /// </summary>
        public void AddSkill(EntityModel entityModel, SkillModel skillModel, ESkillType skillType, int index)
        {
            entityModel.skillModels[index] = skillModel;
            skillModel.SetSkillIndex(index);
            skillModel.type = skillType;
        }

        /// <summary>
        /// Builds a card whose id and template id are both the given template id, paired with the
        /// arsenal card's static data.
        /// </summary>
        public CardModel CreateCardModelByTemplateID(string templateId, int level)
        {
            var card = new CardDynamicModel() { 
                id = templateId, 
                templateId = templateId, 
                level = level 
            };

             var cardStaticModel = _gameStaticModel.GetArsenalCard(templateId);
             var cardModel = new CardModel(cardStaticModel, card);
 

            return cardModel;
        }
        
        /// <summary>
        /// This does not do anything to the Created Entity.
        /// It does not load to Game.
        /// </summary>
        public SkillModel CreateSkillModelByTemplateID(string templateId, int level)
        {
	        var skillDynamicModel = new SkillDynamicModel()
	        {
		        templateId = templateId,
		        level = level
	        };

	        var skillStaticModel = _gameStaticModel.GetSkill(templateId);
	        var skillModel = new SkillModel(skillStaticModel, skillDynamicModel);

	        return skillModel;
        }

        /// <summary>
        /// Returns pooled entities to the pool but leaves map preset objects in place. All models
        /// are detached, and every lookup and removal queue is emptied.
        /// </summary>
        public void Clear()
        {
            SelectionDisplay.entityController = null;
            _pathfindingSystem.Clear();

			//Dont pool map
            foreach (var entity in entityFromId.Values)
            {
	            var isMapPreset = entity.model.isMapPresetEntity;
                entity.RemoveAllModels();

                if (!isMapPreset)
                {
	                GameObjectPool.instance.unloadObject(entity.gameObject);
                }
            }

            modelManager.Clear();
            entityFromId.Clear();
            _modelsToRemove.Clear();
            _previousModelsToRemove.Clear();
            _teamEntities.Clear();
        }

        #endregion

        public void UpdateSystem()
        {
            ProcessRemoval();
        }

        /// <summary>
        /// Trace: the queue holds A (runningSkills 1) and B (0). B is removed and A goes to the
        /// spare list. The emptied queue becomes the new spare, and A is retried on the next
        /// update.
        /// </summary>
        void ProcessRemoval()
        {
	        var keepList = _previousModelsToRemove;

	        for (int i = 0; i < _modelsToRemove.Count; ++i)
	        {
		        var model = _modelsToRemove[i];

		        if (model.runningSkills > 0)
		        {
			        keepList.Add(model);
			        continue;
		        }

		        RemoveEntity(model);
	        }

	        _modelsToRemove.Clear();
	        _previousModelsToRemove = _modelsToRemove;
	        _modelsToRemove = keepList;
        }

        public void RemoveEntity(EntityModel entityModel)
        {
            var entityController = entityModel.controller;

            // Releases local input control when the removed entity is the local character.
            if (_inputSystem.localCharacter != null && _inputSystem.localCharacter.model.id == entityModel.id)
            {
                _inputSystem.SetLocalCharacter(null);
            }

            // Every skill use and buff is removed through its own system before the id and team
            // lookups are dropped.
            for (int i = 0; i < entityModel.skillModels.Length; ++i)
            {
	            var skillModel = entityModel.skillModels[i];
	            if (skillModel != null)
				{
					for (int j = 0; j < skillModel.skillUses.Count; ++j)
		            {
			            var skillUse = skillModel.skillUses[j];
			            _skillSystem.RemoveSkill(skillUse);
		            }
				}
            }

            for (int i = 0; i < entityModel.buffs.Count; ++i)
            {
	            var buffModel = entityModel.buffs[i];
	            _buffSystem.InternalRemoveBuff(buffModel);
            }

            entityFromId.Remove(entityModel.id);

            var index = GetTeamIndex(entityModel.teamId);
            if (index >= 0)
            {
	            var list = _teamEntities[index];
	            list.Remove(entityModel);
            }

			entityController.RemoveAllModels();
	        GameObjectPool.instance.unloadObject(entityController.gameObject);
        }
    }
}
