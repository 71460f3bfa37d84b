using System.Collections.Generic;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.core.model.character
{
    /// <summary>
    /// Builds the plain Character, with the game's leveling table and no inventory.
    /// </summary>
    public class CharacterFactory : ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>
    {
        [Inject] private IGameStaticModel _gameStaticModel;

        public Character Create(CharacterStaticModel template, CharacterDynamicModel data)
        {
            return new Character(template, data, _gameStaticModel.GetLeveling(), new Dictionary<string, Inventory>());
        }
    }
}
