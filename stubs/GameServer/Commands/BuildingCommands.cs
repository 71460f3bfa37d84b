// Stand-in for the game server: the player's buildings, by the rules of the client's Building, at
// the times the calls give. A building is created at level 0 and built; once its construction is
// done (or finished at once) it produces, and it can be boosted, collected from, or raised a level
// (built again, or at once) up to its template's last level. Each reply holds the building.
using System.Collections.Generic;
using Zaltanix.Server.Engine;
using zaltanix.buildings;

namespace Zaltanix.GameServer.Commands
{
    public static class BuildingCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["BuildingService/Create"] = Create;
            commands["BuildingService/FinishLevelUp"] = request => Change(request, true, (building, time) =>
            {
                if (time < building.Data.buildEndTime)
                {
                    throw new CallError(ECallServerError.BuildingsInvalidTime);
                }
                building.FinishBuilding(time);
            });
            commands["BuildingService/FinishLevelUpInstantly"] = request => Change(request, true, (building, time) => building.FinishBuilding(time));
            commands["BuildingService/LevelUp"] = request => Change(request, false, (building, time) =>
            {
                RequireNextLevel(building);
                building.Produce(time);
                building.StartBuilding(building.Level + 1, time);
            });
            commands["BuildingService/LevelUpInstantly"] = request => Change(request, false, (building, time) =>
            {
                RequireNextLevel(building);
                building.Produce(time);
                building.Data.level++;
            });
            commands["BuildingService/Boost"] = request => Change(request, false, (building, time) =>
            {
                RequireProduction(building);
                building.Boost(time);
            });
            commands["BuildingService/Produce"] = request => Change(request, false, (building, time) => building.Produce(time));
            commands["BuildingService/Collect"] = request => Change(request, false, (building, time) =>
            {
                RequireProduction(building);
                Dictionary<string, int> resources = GameDataCommands.Player(request).Record().resources;
                int held;
                resources.TryGetValue(building.Template.production_resource, out held);
                resources[building.Template.production_resource] = held + building.Collect(time);
            });
        }

        private static Dictionary<string, object> Create(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            BuildingStaticModel template;
            if (!request.State.Static.buildings.TryGetValue(request.Get("static_id"), out template))
            {
                throw new CallError(ECallServerError.BuildingsInvalidTemplateId);
            }
            string id = request.Get("id");
            if (player.buildings.ContainsKey(id))
            {
                throw new CallError(ECallServerError.BuildingUsedId);
            }
            var building = new Building();
            building.Init(template, new BuildingDynamicModel { id = id, templateId = template.id });
            building.StartBuilding(0, int.Parse(request.Get("time")));
            player.buildings[id] = building.Data;
            return Reply(building);
        }

        /// <summary>
        /// Applies the change to the building of the call's id, which must be being built or not.
        /// </summary>
        private static Dictionary<string, object> Change(Request request, bool beingBuilt, System.Action<Building, int> change)
        {
            PlayerData player = GameDataCommands.Player(request);
            BuildingDynamicModel data;
            if (!player.buildings.TryGetValue(request.Get("id"), out data))
            {
                throw new CallError(ECallServerError.BuildingsInvalidInstanceId);
            }
            var building = new Building();
            building.Init(request.State.Static.buildings[data.templateId], data);
            if (building.IsBuilding != beingBuilt)
            {
                throw new CallError(ECallServerError.BuildingStateInvalid);
            }
            change(building, int.Parse(request.Get("time")));
            return Reply(building);
        }

        private static void RequireNextLevel(Building building)
        {
            if (building.IsMaxLevel)
            {
                throw new CallError(ECallServerError.BuildingsMaxLevelReached);
            }
        }

        private static void RequireProduction(Building building)
        {
            if (building.Template.production_resource == null)
            {
                throw new CallError(ECallServerError.BuildingsNoProduction);
            }
        }

        private static Dictionary<string, object> Reply(Building building)
        {
            return new Dictionary<string, object> { { "buildingId", building.Id }, { "building", building.Data } };
        }
    }
}
