// Stand-in for the game server: the player's buildings, at the times the calls give. A building is
// created at level 0 and built; once its construction is done (or finished at once) it produces
// production[level] a second, boost_factor times as much while boosted, up to capacity[level]
// stored, whole units only; it can be boosted, collected from, or raised a level (built again, or
// at once) up to its template's last level. Each reply holds the building.
using System;
using System.Collections.Generic;
using Zaltanix.Server.Engine;

namespace Zaltanix.GameServer.Commands
{
    public static class BuildingCommands
    {
        public static void AddTo(Dictionary<string, Handler> commands)
        {
            commands["BuildingService/Create"] = Create;
            commands["BuildingService/FinishLevelUp"] = request => Change(request, true, (building, template, time) =>
            {
                if (time < building.buildEndTime)
                {
                    throw new CallError(ECallServerError.BuildingsInvalidTime);
                }
                Finish(building, time);
            });
            commands["BuildingService/FinishLevelUpInstantly"] = request => Change(request, true, (building, template, time) => Finish(building, time));
            commands["BuildingService/LevelUp"] = request => Change(request, false, (building, template, time) =>
            {
                RequireNextLevel(building, template);
                Produce(building, template, time);
                StartBuilding(building, template, building.level + 1, time);
            });
            commands["BuildingService/LevelUpInstantly"] = request => Change(request, false, (building, template, time) =>
            {
                RequireNextLevel(building, template);
                Produce(building, template, time);
                building.level++;
            });
            commands["BuildingService/Boost"] = request => Change(request, false, (building, template, time) =>
            {
                RequireProduction(template);
                Produce(building, template, time);
                building.bIsBoosted = 1;
                building.boostEndTime = time + template.boost_time;
            });
            commands["BuildingService/Produce"] = request => Change(request, false, (building, template, time) => Produce(building, template, time));
            commands["BuildingService/Collect"] = request => Change(request, false, (building, template, time) =>
            {
                RequireProduction(template);
                Produce(building, template, time);
                Dictionary<string, int> resources = GameDataCommands.Player(request).Player().resources;
                int held;
                resources.TryGetValue(template.production_resource, out held);
                resources[template.production_resource] = held + building.storedResources;
                building.storedResources = 0;
            });
        }

        private static Dictionary<string, object> Create(Request request)
        {
            PlayerData player = GameDataCommands.Player(request);
            StaticData.Building template;
            if (!request.State.Static.buildings.TryGetValue(request.Get("static_id"), out template))
            {
                throw new CallError(ECallServerError.BuildingsInvalidTemplateId);
            }
            string id = request.Get("id");
            if (player.buildings.ContainsKey(id))
            {
                throw new CallError(ECallServerError.BuildingUsedId);
            }
            var building = new PlayerData.Building { id = id, templateId = template.id };
            StartBuilding(building, template, 0, int.Parse(request.Get("time")));
            player.buildings[id] = building;
            return Reply(building);
        }

        /// <summary>
        /// Applies the change to the building of the call's id, which must be being built or not.
        /// </summary>
        private static Dictionary<string, object> Change(Request request, bool beingBuilt, Action<PlayerData.Building, StaticData.Building, int> change)
        {
            PlayerData.Building building;
            if (!GameDataCommands.Player(request).buildings.TryGetValue(request.Get("id"), out building))
            {
                throw new CallError(ECallServerError.BuildingsInvalidInstanceId);
            }
            if ((building.bIsBuilding == 1) != beingBuilt)
            {
                throw new CallError(ECallServerError.BuildingStateInvalid);
            }
            change(building, request.State.Static.buildings[building.templateId], int.Parse(request.Get("time")));
            return Reply(building);
        }

        private static void StartBuilding(PlayerData.Building building, StaticData.Building template, int level, int time)
        {
            building.level = level;
            building.bIsBuilding = 1;
            building.buildEndTime = time + template.build_time[level];
        }

        /// <summary>
        /// Production starts when the construction was done, or now when finished early.
        /// </summary>
        private static void Finish(PlayerData.Building building, int time)
        {
            building.bIsBuilding = 0;
            building.buildEndTime = Math.Min(building.buildEndTime, time);
            building.lastProductionTime = building.buildEndTime;
        }

        private static void Produce(PlayerData.Building building, StaticData.Building template, int time)
        {
            if (building.bIsBuilding == 1 || time <= building.lastProductionTime)
            {
                return;
            }
            int seconds = time - building.lastProductionTime;
            int boosted = building.bIsBoosted == 1 ? Math.Max(0, Math.Min(time, building.boostEndTime) - building.lastProductionTime) : 0;
            float made = template.production[building.level] * (seconds + boosted * (template.boost_factor - 1));
            building.storedResources = Math.Min(template.capacity[building.level], building.storedResources + (int)made);
            building.lastProductionTime = time;
            if (building.bIsBoosted == 1 && time >= building.boostEndTime)
            {
                building.bIsBoosted = 0;
            }
        }

        private static void RequireNextLevel(PlayerData.Building building, StaticData.Building template)
        {
            if (building.level + 1 >= template.build_time.Length)
            {
                throw new CallError(ECallServerError.BuildingsMaxLevelReached);
            }
        }

        private static void RequireProduction(StaticData.Building template)
        {
            if (template.production_resource == null)
            {
                throw new CallError(ECallServerError.BuildingsNoProduction);
            }
        }

        private static Dictionary<string, object> Reply(PlayerData.Building building)
        {
            return new Dictionary<string, object> { { "buildingId", building.id }, { "building", building } };
        }
    }
}
