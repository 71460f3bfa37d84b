/*
 * Owns quests and quest groups on the client. After every successful server call it re-subscribes
 * each quest to the message bus and, unless a setting turns it off, rebuilds the quest and group
 * warehouses from the dynamic and static models. Claiming marks the quest, adds its rewards
 * locally, sends the claim call, reports analytics in the success callback and removes the quest
 * everywhere. Completion checks map each goal's check type string to a current value read from
 * warehouses, the user controller, statistics or arenas, and compare the gain since tracking began
 * with the target.
 */
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using zaltanix.core.model.character;
using zaltanix.buildings;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.quests;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using System;
using zaltanix.coreserver;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace Zaltanix.Core.Game.Base.Systems
{
    /// <summary>
    /// Not Zenject-initializable; setup happens through the [Inject] method Initialize, which
    /// Zenject calls after filling the injected fields, so the bus subscription exists from
    /// injection time.
    /// </summary>
    public class QuestsSystem
    {
        // Warehouses
        [Inject] private IWarehouse<Arena> _arenasWarehouse;
        [Inject] private IWarehouse<Quest> _questsWarehouse;
        [Inject] private IWarehouse<QuestGroup> _questsGroupWarehouse;
        [Inject] private IWarehouse<Progress> _progressWarehouse;
        [Inject] private IWarehouse<Building> _buildingsWarehouse;
        [Inject] private IWarehouse<Character> _charactersWarehouse;
        [Inject] private IWarehouse<Item> _itemsWarehouse;

        // Controllers
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private UserController _userController;

        // Systems
        [Inject] private StatisticsSystem _statisticsSystem;
        [Inject] private CallFactory _callFactory;

        // Model
        [Inject] private Quest.Factory _questFactory;
        [Inject] private QuestGroup.Factory _questGroupFactory;
        /// <summary>
        /// Bound by id "localplayer"; it holds the id lists and dynamic data that warehouse
        /// consolidation rebuilds from.
        /// </summary>
        [Inject(Id="localplayer")] private IGameDynamicModel _gameDynamicModel;
        [Inject] private IGameStaticModel _gameStaticModel;
        /// <summary>
        /// DISABLE_REBUILD_WAREHOUSES_IN_QUESTS is read on every successful call to decide whether
        /// the warehouses are rebuilt.
        /// </summary>
        [Inject] private GameSettings _gameSettings;

        // MessageBus
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        // Analytics
        [Inject] private IAnalyticsProvider _analyticsProvider;
        
        //
        // Public methods
        //

        #region Public methods
        [Inject]
        public void Initialize()
        {
            // Every OnCallBaseOk on the global bus triggers OnCallSuccess, whichever call produced
            // it.
            _messageBus.Subscribe<OnCallBaseOk>(OnCallSuccess);
        }

        /// <summary>
        /// Este metodo se encarga de hacer el claim de un quest a traves de las configuraciones en StaticModel.
        /// </summary>
        /// <param name="group"></param>
        /// <param name="quest"></param>
        public void Claim(QuestGroup group, Quest quest, Action<CallQuestsClaim> onOk, Action<CallQuestsClaim> onFail)
        {
            // Seteo quest claimed lado local
            quest.IsClaimed = true;

            // Adquiere los recursos de la quest
            for (int i = 0; i < quest.RewardsCount; i++)
            {
                // Resources are added before the server call is made, and the fail path only
                // forwards to onFail.
                _userController.AddResourceAmount(quest.GetResourceRewardId(i), quest.GetResourceRewardAmount(i));
            }

            // The server identifies the claim by both the group id and the quest id.
            var call = _callFactory.Create<CallQuestsClaim>();
            call.QuestGroup = group.Id;
            call.QuestId = quest.Id;
            // DeleteClaimedQuest runs right after Call is issued, not inside either callback. The
            // callbacks therefore read the quest through the captured reference, since it has
            // already left the warehouse and dynamic model.
            call.Call(callBack =>
            {
                // Analytics
                var customParams = new global::System.Collections.Generic.Dictionary<string, string>{};
                var tags = new[]{"Quests", "Claimed"};
                var designEvent = new Zaltanix.Core.Analytics.DesignEvent(quest.Template.id, customParams, tags);
                _analyticsProvider.SendEvent(designEvent);

                // Each reward becomes its own Addition resource event tagged with the quest
                // template id, mirroring the local grants made before the call.
                for (int i = 0; i < quest.RewardsCount; i++)
                {
                    string resourceId = quest.GetResourceRewardId(i);
                    int resourceAmount = quest.GetResourceRewardAmount(i);

                    var resourceEvent = new ResourceEvent(ResourceEvent.EType.Addition, "Quest", quest.Template.id, resourceAmount, resourceId);
                    _analyticsProvider.SendEvent(resourceEvent);
                }

                // The base call object is cast to CallQuestsClaim; a different runtime type would
                // throw here.
                onOk?.Invoke((CallQuestsClaim)callBack);
            }, (failedCall)=>
            {
                onFail?.Invoke((CallQuestsClaim)failedCall);
            });

            // Elimina el quest al llamar a CallQuestsClaim
            DeleteClaimedQuest(group, quest);
        }

        /// <summary>
        /// Only wraps the server call; any warehouse rebuild after it comes from OnCallSuccess when
        /// the bus publishes OnCallBaseOk.
        /// </summary>
        public void Refresh(Action<CallQuestsRefresh> onOk, Action<CallQuestsRefresh> onFail)
        {
            var call = _callFactory.Create<CallQuestsRefresh>();
            call.Call(callBack => {
                onOk?.Invoke((CallQuestsRefresh)callBack);
            }, (failedCall)=>{
                onFail?.Invoke((CallQuestsRefresh)failedCall);
            });
        }

        /// <summary>
        /// The quest is removed from all three places so that a later AddNewQuestsToWarehouses,
        /// which recreates entries from the dynamic model's id list, does not register it again.
        /// </summary>
        protected void DeleteClaimedQuest(QuestGroup group, Quest quest)
        {
            group.Quests.Remove(quest.Id);
            _questsWarehouse.Unregister(quest.Id);

            _gameDynamicModel.RemoveQuest(quest.Id);
        }

        /// <summary>
        /// The event data is ignored. Subscriptions are re-initialised for every quest in the
        /// dynamic model on each successful call.
        /// </summary>
        protected void OnCallSuccess(IMessageBusEvent eventData)
        {
            foreach (var questId in _gameDynamicModel.Quests)
            {
                _gameDynamicModel.GetQuest(questId).InitSubscriptions(_messageBus);
            }

            if (!_gameSettings.DISABLE_REBUILD_WAREHOUSES_IN_QUESTS)
            {
                AddNewQuestsToWarehouses();
            }
        }

        void CheckRxSubscriptions()
        {
        }
        #endregion
        
        
        //
        // Protected methods
        //

        #region Protected methods
        void AddNewQuestsToWarehouses()
        {
            foreach (var questId in _gameDynamicModel.Quests)
            {
                ConsolidateQuestInWarehouses(questId);
            }
            foreach (var questGroupId in _gameDynamicModel.QuestsGroups)
            {
                ConsolidateQuestGroupInWarehouses(questGroupId);
            }

            _questsWarehouse.ResolveAllReferences();
            _questsGroupWarehouse.ResolveAllReferences();
        }

        /// <summary>
        /// Get-or-create: returns the warehouse entry if one exists, otherwise builds one from the
        /// static template and dynamic data and registers it under id. An existing entry is not
        /// refreshed from newer dynamic data. It logs an error and returns null when either model
        /// is missing.
        /// </summary>
        public Quest ConsolidateQuestInWarehouses(string id)
        {
            QuestDynamicModel dynamicModel = _gameDynamicModel.GetQuest(id);
            if(dynamicModel == null)
            {
                Debug.LogError($"No quest data found in game dynamic model with id {id}");
                return null;
            }

            QuestStaticModel staticModel = _gameStaticModel.GetQuest(dynamicModel.template_id);
            if(staticModel == null)
            {
                Debug.LogError($"No template with id {dynamicModel.template_id} found for quest {id}");
                return null;
            }

            Quest item = _questsWarehouse.Find(dynamicModel.id);
            if(item == null)
            {
                item = _questFactory.Create(staticModel, dynamicModel);
                _questsWarehouse.Register(id, item);
            }

            return item;
        }
        
        /// <summary>
        /// Same get-or-create flow as ConsolidateQuestInWarehouses, applied to quest groups and
        /// their templates.
        /// </summary>
        public QuestGroup ConsolidateQuestGroupInWarehouses(string id)
        {
            QuestGroupDynamicModel dynamicModel = _gameDynamicModel.GetQuestGroup(id);
            if(dynamicModel == null)
            {
                Debug.LogError($"No quest group data found in game dynamic model with id {id}");
                return null;
            }

            QuestGroupStaticModel staticModel = _gameStaticModel.GetQuestGroup(dynamicModel.template_id);
            if(staticModel == null)
            {
                Debug.LogError($"No template with id {dynamicModel.template_id} found for quest group {id}");
                return null;
            }

            QuestGroup item = _questsGroupWarehouse.Find(dynamicModel.id);
            if(item == null)
            {
                item = _questGroupFactory.Create(staticModel, dynamicModel);
                _questsGroupWarehouse.Register(id, item);
            }

            return item;
        }

        /// <summary>
        /// Este metodo itera entre todos los check para este quest y devuelve true cuando todas las condiciones se cumplen.
        /// </summary>
        /// <param name="quest"></param>
        public bool CheckQuestCompletion(Quest quest)
        {
            // Server-side quests skip the local goal checks and trust the completion flag the
            // server supplies.
            if(quest.GetIsServerQuest())
            {
                return quest.IsCompleted;
            }

            // goalCheck es una lista en los static data, puede tener multiples condiciones para obtener el reward.
            for (int i = 0; i < quest.GoalCheck.Length; i++)
            {
                // Si los valores del quest tienen EContext.LOCAL, significa que tenian un valor inicial cuando se comenzó a traquear la misón
                //  y ese valor inicial se pasa al checkeo del goal.
                int initialValue = quest.GetContext(i) == Quest.EContext.LOCAL ? quest.GetInitialValue(i) : 0;

                // Stops at the first goal that fails; a quest with no goals counts as complete.
                // Non-LOCAL goals pass 0 as the initial value, so they compare the absolute
                // current value with the target.
                if (!CheckGoal(quest.GetCheckType(i), quest.GetParameter(i), initialValue, quest.GetTargetValue(i)))
                {
                    return false;
                }
            }

            // Devuelve true cuando todas las condiciones se cumplen.
            return true;
        }

        /// <summary>
        /// Este metodo itera entre todos sus quests y devuelve true cuando todos los quests estan completados.
        /// </summary>
        /// <param name="questGroup"></param>
        public bool CheckQuestsCompletion(QuestGroup questGroup)
        {
            // Busca los Quests dentro de cada questGroup
            foreach (var kvp in questGroup.Quests)
            {
                // Quests already flagged as completed skip re-evaluation; an empty group returns
                // true.
                if(IsQuestCompleted(kvp.Value)) continue;

                // Llama a CheckQuestCompletion entre cada uno de sus quests.
                if (!CheckQuestCompletion(kvp.Value))
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Este metodo itera entre todos los questGroup y devuelve true cuando todas las todos los quests de todos los questGroup estan completados.
        /// </summary>
        public bool CheckQuestsCompletion()
        {
            // Busca los questGroup disponibles
            // Luego en CheckQuestsCompletion llama a todos los quest del dictionary dentro de cada questGroup
            foreach (var questGroup in _questsGroupWarehouse)
            {
                // Groups outside their time window are skipped rather than failing the check, so
                // true is returned when no group is available.
                if(!IsGroupAvailable(questGroup)) continue;

                if (!CheckQuestsCompletion(questGroup))
                {
                    return false;
                }
            }

            // Cuando todos los questGroup estan completados, devuelve true.
            return true;
        }

        public bool IsGroupAvailable(QuestGroup group)
        {
            int timestamp = _serverTimeController.GetServerTimestamp();
            // Both bounds are inclusive. For example, StartTime 100 and EndTime 200 make the group
            // available at 100 and at 200 but not at 201.
            if (timestamp < group.StartTime || timestamp > group.EndTime) return false;
            return true;
        }

        public bool IsQuestAvailable(QuestGroup group, Quest quest)
        {
            // A quest inherits its group's window, has its own start time but no end check here,
            // and stops being available once claimed.
            if (!IsGroupAvailable(group)) return false;

            var timestamp = _serverTimeController.GetServerTimestamp();
            if (timestamp < quest.StartTime) return false;
            if (quest.IsClaimed) return false;

            return true;
        }

        public bool IsQuestCompleted(Quest quest)
        {
            return quest.IsCompleted;
        }

        /// <summary>
        /// Computes the same current values that the Check* helpers feed into CheckValue, for
        /// progress display. "none", CHECK_QUEST_COMPLETED and unknown check types all give 0
        /// before the LOCAL subtraction.
        /// </summary>
        public int GetCurrentProgress(string checkType, Quest.EContext context, string parameter, int initialValue)
        {
            int currentValue = 0;

            switch (checkType)
            {
                case "none":
                {
                    currentValue = 0;
                    break;
                }
                case "CHECK_BUILDING_LEVEL":
                {
                    //recorre los building del warehouse, y se queda con el de mas nivel.
                    foreach (var item in _buildingsWarehouse)
                    {
                        //item.Template.id = id dentro del static model, "parameter" = id que recibe se metio en el staticmodel
                        if (item.Template.id == parameter && item.Level + 1 > currentValue)
                        {
                            // Level + 1 is used, so a building whose Level is 2 counts as 3. When
                            // several buildings share the template, the highest value wins.
                            currentValue = item.Level + 1;
                        }
                    }
                    break;
                }
                case "CHECK_CHARACTER_LEVEL":
                {
                    foreach (var item in _charactersWarehouse)
                    {
                        if (item.Template.id == parameter && item.Level + 1 > currentValue)
                        {
                            currentValue = item.Level + 1;
                        }
                    }
                    break;
                }
                case "CHECK_ITEM_QUANTITY":
                {
                    foreach (var item in _itemsWarehouse)
                    {
                        if (item.TemplateId == parameter)
                        {
                            // Counts matching item entries, not an amount stored on them.
                            ++currentValue;
                        }
                    }
                    break;
                }
                case "CHECK_PROGRESS_AMOUNT":
                {
                    // The progress entry must exist for this parameter; Find's result is
                    // dereferenced without a null check.
                    currentValue = _progressWarehouse.Find(parameter).Data.currentLevel;
                    break;
                }
                case "CHECK_STATISTIC":
                {
                    currentValue = _statisticsSystem.GetProgressValue(parameter, 0);
                    break;
                }
                case "CHECK_QUEST_COMPLETED":
                {
                    // No hacer nada el CheckGoal valida que el quest este completado.
                    break;
                }
                case "CHECK_RESOURCE_AMOUNT":
                {
                    currentValue = _userController.GetResourceAmount(parameter);
                    break;
                }
                case "CHECK_RESOURCE_COLLECTION_AMOUNT":
                {
                    // Collected amounts live under a separate progress key made by appending the
                    // suffix, e.g. parameter "GOLD" reads "GOLD_COLLECTED".
                    currentValue = _progressWarehouse.Find(parameter + "_COLLECTED").Data.currentLevel;
                    break;
                }
                case "CHECK_ARENA_LEVEL":
                {
                    int elo = _userController.GetElo();
                    int arenaId = 0;
                    // The arena value is the position, in the static Arenas order, of the last
                    // arena whose [MinElo, MaxElo) range contains the user's Elo. For example, Elo
                    // 1500 with arenas [0,1000) then [1000,2000) gives 1. An Elo that matches no
                    // arena also gives 0.
                    foreach (var arenaKey in _gameStaticModel.Arenas)
                    {
                        var arena = _arenasWarehouse.Find(arenaKey);
                        if (arena.MinElo <= elo && elo < arena.MaxElo)
                        {
                            currentValue = arenaId;
                        }
                        arenaId++;
                    }
                    break;
                }
            }

            // Resta el valor inicial, que es el valor que tenia de antes el jugador para trackear el progreso.
            if(context == Quest.EContext.LOCAL)
            {
                // Only LOCAL goals subtract the initial value, so the result is the gain since
                // tracking began, matching CheckValue.
                currentValue -= initialValue;
            }

            return currentValue;
        }

        /// <summary>
        /// Funcion para los tipos de checkeos disponibles. Compara si el valor actual alcanza el target value del template.
        /// </summary>
        private bool CheckGoal(string checkType, string parameter, int initialValue, int targetValue)
        {
            // "none" and unknown check types never pass, so a quest with such a goal cannot
            // complete locally.
            switch (checkType)
            {
                case "none":
                    return false;
                case "CHECK_BUILDING_LEVEL":
                    return CheckBuildingLevel(parameter, initialValue, targetValue);
                case "CHECK_CHARACTER_LEVEL":
                    return CheckCharacterLevel(parameter, initialValue, targetValue);
                case "CHECK_ITEM_QUANTITY":
                    return CheckItemQuantity(parameter, initialValue, targetValue);
                case "CHECK_PROGRESS_AMOUNT":
                    return CheckProgress(parameter, initialValue, targetValue);
                case "CHECK_QUEST_COMPLETED":
                    // The parameter is a quest id in the warehouse; initial and target values are
                    // ignored and only that quest's completion flag counts.
                    return CheckQuest(parameter);
                case "CHECK_RESOURCE_AMOUNT":
                    return CheckResource(parameter, initialValue, targetValue);
                case "CHECK_RESOURCE_COLLECTION_AMOUNT":
                    return CheckResourceCollection(parameter, initialValue, targetValue);
                case "CHECK_STATISTIC":
                    return CheckStatistic(parameter, initialValue, targetValue);
                case "CHECK_ARENA_LEVEL":
                    return CheckArenaLevel(initialValue, targetValue);
            }
            return false;
        }

        /// <summary>
        /// Uses the same arena-position rule as the CHECK_ARENA_LEVEL case in GetCurrentProgress.
        /// </summary>
        private bool CheckArenaLevel(int initialValue, int targetValue)
        {
            int currentValue = 0;
            int arenaId = 0;
            int elo = _userController.GetElo();
            foreach (var arenaInWarehouse in _gameStaticModel.Arenas)
            {
                var arena = _arenasWarehouse.Find(arenaInWarehouse);
                
                if (arena.MinElo <= elo && elo < arena.MaxElo)
                {
                    currentValue = arenaId;
                }
                arenaId++;
            }

            return CheckValue(initialValue, currentValue, targetValue);
        }
        
        private bool CheckResource(string parameter, int initialValue, int targetValue)
        {
            int currentValue = _userController.GetResourceAmount(parameter);
            return CheckValue(initialValue, currentValue, targetValue);
        }

        private bool CheckResourceCollection(string parameter, int initialValue, int targetValue)
        {
	        int currentValue = _progressWarehouse.Find(parameter + "_COLLECTED").Data.currentLevel;
            return CheckValue(initialValue, currentValue, targetValue);
        }
        
        private bool CheckProgress(string parameter, int initialValue, int targetValue)
        {
            int currentValue = _progressWarehouse.Find(parameter).Data.currentLevel;
            return CheckValue(initialValue, currentValue, targetValue);
        }
        
        private bool CheckQuest(string parameter)
        {
            var quest = _questsWarehouse.Find(parameter);
            return quest.IsCompleted;
        }
        
        /// <summary>
        /// Uses the same Level + 1 maximum as GetCurrentProgress, so the displayed progress and the
        /// completion result agree.
        /// </summary>
        private bool CheckBuildingLevel(string parameter, int initialValue, int targetValue)
        {
            int currentValue = 0;
            //recorre los building del warehouse, y si hay 2 iguales que son de distinto nivel, se queda con el de mas nivel para compararlo con el target value.
            foreach (var item in _buildingsWarehouse)
            {
                //item.Template.id = id dentro del static model, "parameter" = id que recibe se metio en el staticmodel
                if (item.Template.id == parameter && item.Level + 1 > currentValue)
                {
                    currentValue = item.Level + 1;
                }
            }

            return CheckValue(initialValue, currentValue, targetValue);
        }

        private bool CheckCharacterLevel(string parameter, int initialValue, int targetValue)
        {
            int currentValue = 0;
            foreach (var item in _charactersWarehouse)
            {
                if (item.Template.id == parameter && item.Level + 1 > currentValue)
                {
                    currentValue = item.Level + 1;
                }
            }

            return CheckValue(initialValue, currentValue, targetValue);
        }

        private bool CheckItemQuantity(string parameter, int initialValue, int targetValue)
        {
            int currentValue = 0;
            foreach (var item in _itemsWarehouse)
            {
                if (item.TemplateId == parameter)
                {
                    ++currentValue;
                }
            }

            return CheckValue(initialValue, currentValue, targetValue);
        }

        private bool CheckStatistic(string parameter, int initialValue, int targetValue)
        {
            int currentValue = _statisticsSystem.GetProgressValue(parameter, 0);
            return CheckValue(initialValue, currentValue, targetValue);
        }
        
        private bool CheckValue(int initialValue, int currentValue, int targetValue)
        {
            // Counts only what was gained since tracking began, as GetCurrentProgress does.
            // For example, initial 3, current 7 and target 5 give 4 >= 5.
            return currentValue - initialValue >= targetValue;
        }

        #endregion
    }


}
