/*
 * Holds one battle participant's data: characters and cards keyed by string id, game dynamic data,
 * and the user.
 */
using zaltanix.corebase.user;
using System.Collections.Generic;

namespace zaltanix.killshow
{
    public class BattlePlayerModel
    {
        public Dictionary<string, CharacterDynamicModel> characters;
        public Dictionary<string, CardDynamicModel> cards;
        public GameDynamicModel gameDynamicModel;

        public UserModel player;
    }
}
