using System;

namespace zaltanix.buildings
{
    /// <summary>
    /// A building of the player, and the rules of its construction and production.
    /// </summary>
    public class Building
    {
        public BuildingStaticModel Template { get; private set; }
        public BuildingDynamicModel Data { get; private set; }

        public void Init(BuildingStaticModel template, BuildingDynamicModel data)
        {
            Template = template;
            Data = data;
        }

        public string Id
        {
            get { return Data.id; }
        }

        public string TemplateId
        {
            get { return Data.templateId; }
        }

        public int Level
        {
            get { return Data.level; }
        }

        public bool IsBuilding
        {
            get { return Data.bIsBuilding == 1; }
        }

        public bool IsMaxLevel
        {
            get { return Data.level + 1 >= Template.build_time.Length; }
        }

        /// <summary>
        /// Starts building this level, done time + its build time from now.
        /// </summary>
        public void StartBuilding(int level, int time)
        {
            Data.level = level;
            Data.bIsBuilding = 1;
            Data.buildEndTime = time + Template.build_time[level];
        }

        /// <summary>
        /// Ends the construction; production starts when it was done, or now when finished early.
        /// </summary>
        public void FinishBuilding(int time)
        {
            Data.bIsBuilding = 0;
            Data.buildEndTime = Math.Min(Data.buildEndTime, time);
            Data.lastProductionTime = Data.buildEndTime;
        }

        /// <summary>
        /// Adds what the building has made since lastProductionTime up to time: nothing while it is
        /// being built or for a time already counted. Whole units are stored; a boost that has
        /// ended is taken off.
        /// </summary>
        public void Produce(int time)
        {
            if (IsBuilding || time <= Data.lastProductionTime)
            {
                return;
            }
            int seconds = time - Data.lastProductionTime;
            int boosted = Data.bIsBoosted == 1 ? Math.Max(0, Math.Min(time, Data.boostEndTime) - Data.lastProductionTime) : 0;
            float made = Template.production[Data.level] * (seconds + boosted * (Template.boost_factor - 1));
            Data.storedResources = Math.Min(Template.capacity[Data.level], Data.storedResources + (int)made);
            Data.lastProductionTime = time;
            if (Data.bIsBoosted == 1 && time >= Data.boostEndTime)
            {
                Data.bIsBoosted = 0;
            }
        }

        public void Boost(int time)
        {
            Produce(time);
            Data.bIsBoosted = 1;
            Data.boostEndTime = time + Template.boost_time;
        }

        /// <summary>
        /// Empties the store after producing up to time; answers what it held.
        /// </summary>
        public int Collect(int time)
        {
            Produce(time);
            int collected = Data.storedResources;
            Data.storedResources = 0;
            return collected;
        }
    }
}
