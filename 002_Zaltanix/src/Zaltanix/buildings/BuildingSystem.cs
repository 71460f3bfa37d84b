using System;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.Server.Engine;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.buildingservice;
using zaltanix.coreserver.controllers;
using Zenject;

namespace zaltanix.buildings
{
    /// <summary>
    /// Builds, raises and runs the local player's buildings at once, at the time the server's
    /// clock shows, then has the server do the same at that time; a call the server refuses
    /// publishes SyncErrorEvent. Each operation answers BuildingsNone, or the error code that
    /// refused it with nothing changed.
    /// </summary>
    public class BuildingSystem
    {
        [Inject] private IWarehouse<Building> _buildings;
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
        [Inject] private IGameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private UserModel _user;
        [Inject] private ServerTimeController _serverTime;
        [Inject] private CallFactory _callFactory;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        private int _now;

        /// <summary>
        /// Registers the player's buildings in the warehouse.
        /// </summary>
        public void Init()
        {
            foreach (string id in _gameDynamicModel.Buildings)
            {
                BuildingDynamicModel data = _gameDynamicModel.GetBuilding(id);
                var building = new Building();
                building.Init(_gameStaticModel.GetBuilding(data.templateId), data);
                _buildings.Register(id, building);
            }
            _buildings.ResolvePending();
            UpdateTime();
        }

        public void UpdateTime()
        {
            _now = _serverTime.GetServerTimestamp();
        }

        /// <summary>
        /// The template's id and the first number that no building of the player has yet, as in
        /// TOWER_1.
        /// </summary>
        public string GetNewBuildingId(string templateId)
        {
            int number = 1;
            while (_gameDynamicModel.GetBuilding(templateId + "_" + number) != null)
            {
                number++;
            }
            return templateId + "_" + number;
        }

        /// <summary>
        /// True once the building's construction is done, or when it is not being built, at the
        /// time last read by UpdateTime.
        /// </summary>
        public bool CheckBuildCompletion(string id)
        {
            Building building = _buildings.Find(id);
            return building != null && (!building.IsBuilding || _now >= building.Data.buildEndTime);
        }

        /// <summary>
        /// With sendToServer false, the methods that take it change the building here only.
        /// </summary>
        public int Create(string id, string templateId, bool sendToServer = true)
        {
            UpdateTime();
            BuildingStaticModel template = _gameStaticModel.GetBuilding(templateId);
            if (template == null)
            {
                return (int)ECallServerError.BuildingsInvalidTemplateId;
            }
            if (_gameDynamicModel.GetBuilding(id) != null)
            {
                return (int)ECallServerError.BuildingUsedId;
            }
            var data = new BuildingDynamicModel { id = id, templateId = templateId };
            var building = new Building();
            building.Init(template, data);
            building.StartBuilding(0, _now);
            _gameDynamicModel.SetBuilding(id, data);
            _buildings.RegisterAndResolve(id, building);
            if (sendToServer)
            {
                Send<CallCreate>(id, call => call.StaticId = templateId);
            }
            return (int)ECallServerError.BuildingsNone;
        }

        public int CreateInstantly(string id, string templateId, bool sendToServer = true)
        {
            int error = Create(id, templateId, sendToServer);
            return error == (int)ECallServerError.BuildingsNone ? FinishBuildInstantly(id, sendToServer) : error;
        }

        /// <summary>
        /// Refused with BuildingsInvalidTime before the construction is done.
        /// </summary>
        public int FinishBuild(string id, bool sendToServer = true)
        {
            Building building;
            int error = Find(id, true, out building);
            if (error == (int)ECallServerError.BuildingsNone && _now < building.Data.buildEndTime)
            {
                error = (int)ECallServerError.BuildingsInvalidTime;
            }
            if (error == (int)ECallServerError.BuildingsNone)
            {
                building.FinishBuilding(_now);
                if (sendToServer)
                {
                    Send<CallFinishLevelUp>(id);
                }
            }
            return error;
        }

        public int FinishBuildInstantly(string id, bool sendToServer = true)
        {
            Building building;
            int error = Find(id, true, out building);
            if (error == (int)ECallServerError.BuildingsNone)
            {
                building.FinishBuilding(_now);
                if (sendToServer)
                {
                    Send<CallFinishLevelUpInstantly>(id);
                }
            }
            return error;
        }

        /// <summary>
        /// Starts building the level after the given one, which must be the building's level.
        /// </summary>
        public int Build(string id, int level, bool sendToServer = true)
        {
            Building building;
            int error = Find(id, false, out building);
            if (error != (int)ECallServerError.BuildingsNone)
            {
                return error;
            }
            if (level != building.Level)
            {
                return (int)ECallServerError.BuildingsInvalidOperation;
            }
            if (building.IsMaxLevel)
            {
                return (int)ECallServerError.BuildingsMaxLevelReached;
            }
            building.Produce(_now);
            building.StartBuilding(level + 1, _now);
            if (sendToServer)
            {
                Send<CallLevelUp>(id);
            }
            return error;
        }

        public int BoostProduction(string id)
        {
            Building building;
            int error = Find(id, false, out building);
            if (error == (int)ECallServerError.BuildingsNone && building.Template.production_resource == null)
            {
                error = (int)ECallServerError.BuildingsNoProduction;
            }
            if (error == (int)ECallServerError.BuildingsNone)
            {
                building.Boost(_now);
                Send<CallBoost>(id);
            }
            return error;
        }

        /// <summary>
        /// Gives the player what the building has stored, and answers how much; 0 for a building
        /// that is being built or makes nothing.
        /// </summary>
        public int CollectResources(string id)
        {
            Building building;
            if (Find(id, false, out building) != (int)ECallServerError.BuildingsNone || building.Template.production_resource == null)
            {
                return 0;
            }
            int collected = building.Collect(_now);
            PlayerDynamicModel player = _gameDynamicModel.GetPlayer(_user.id_user);
            int held;
            player.resources.TryGetValue(building.Template.production_resource, out held);
            player.resources[building.Template.production_resource] = held + collected;
            Send<CallCollect>(id);
            return collected;
        }

        /// <summary>
        /// Reads the clock, then finds the building, which must be being built or not.
        /// </summary>
        private int Find(string id, bool building, out Building found)
        {
            UpdateTime();
            found = _buildings.Find(id);
            if (found == null)
            {
                return (int)ECallServerError.BuildingsInvalidInstanceId;
            }
            return found.IsBuilding == building ? (int)ECallServerError.BuildingsNone : (int)ECallServerError.BuildingStateInvalid;
        }

        private void Send<T>(string id, Action<T> configure = null) where T : CallBuilding
        {
            T call = _callFactory.Create<T>();
            call.Id = id;
            call.Time = _now;
            if (configure != null)
            {
                configure(call);
            }
            call.Call(null, failed => _messageBus.Notify(new SyncErrorEvent()));
        }
    }
}
