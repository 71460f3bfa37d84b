namespace zaltanix.core.model.character
{
    /// <summary>
    /// A character's template. The arrays are indexed by level.
    /// </summary>
    public class CharacterStaticModel
    {
        public string id;
        public string name;
        public int rarity;
        /// <summary>
        /// The template this character evolves into; empty when it does not evolve.
        /// </summary>
        public string evolution_target;
        public int[] HP = new int[0];
        public int[] ExperienceRequired = new int[0];
        public string[] EvolutionItems = new string[0];
        public int[] EvolutionQuantity = new int[0];
        public string[] EvolutionResources = new string[0];
        public int[] EvolutionAmount = new int[0];
    }
}
