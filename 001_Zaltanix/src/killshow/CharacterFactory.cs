/*
 * Builds killshow CharacterModel instances for the core character system from a static template
 * and dynamic data. It adds the game's leveling data, its configuration and a new empty inventory.
 */
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zenject;
using System.Collections.Generic;

namespace zaltanix.killshow
{
    public class CharacterFactory : ICharacterFactory<
        zaltanix.core.model.character.Character,
        zaltanix.core.model.character.CharacterStaticModel,
        zaltanix.core.model.character.CharacterDynamicModel>
    {
        [Inject]
        private IGameStaticModel _gameStaticModel;

        public zaltanix.core.model.character.Character Create(zaltanix.core.model.character.CharacterStaticModel template, zaltanix.core.model.character.CharacterDynamicModel dynamicModel)
        {
            Dictionary<string, Inventory> inventory = new Dictionary<string, Inventory>();
            ConfigurationStaticModel configurationModel = (ConfigurationStaticModel)_gameStaticModel.GetConfiguration();            
            
            // Both casts throw InvalidCastException if the arguments are not the killshow
            // subclasses.
            CharacterModel characterModel = new CharacterModel((zaltanix.killshow.CharacterStaticModel)template, (zaltanix.killshow.CharacterDynamicModel)dynamicModel, _gameStaticModel.GetLeveling(), inventory, configurationModel);

            return characterModel;
        }
    }
}
