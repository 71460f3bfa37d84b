using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// A card of the player: its template and its data. What its next level costs and gives is
    /// read at level + 1, the last value of each table serving past its end.
    /// </summary>
    public class CardModel
    {
        public CardStaticModel staticModel { get; private set; }
        public CardDynamicModel dynamicModel { get; private set; }

        public CardModel(CardStaticModel newStaticModel, CardDynamicModel newDynamicModel)
        {
            staticModel = newStaticModel;
            dynamicModel = newDynamicModel;
        }

        public string id
        {
            get { return dynamicModel.id; }
        }

        public string templateId
        {
            get { return staticModel.id; }
        }

        public int level
        {
            get { return dynamicModel.level; }
        }

        public string fragmentType
        {
            get { return NextLevel(staticModel.evolution_items); }
        }

        public int fragmentsRequired
        {
            get { return NextLevel(staticModel.evolution_quantity); }
        }

        public string resourcesTypeRequired
        {
            get { return NextLevel(staticModel.evolution_resources); }
        }

        public int resourcesRequired
        {
            get { return NextLevel(staticModel.evolution_amounts); }
        }

        public int experienceObtained
        {
            get { return NextLevel(staticModel.experience_obtained); }
        }

        private T NextLevel<T>(T[] values)
        {
            return values[Mathf.Clamp(level + 1, 0, values.Length - 1)];
        }
    }
}
