/*
 * Stores Character models by id, keeping DataWarehouse's default resolution.
 */
using zaltanix.core.model.character;

namespace zaltanix.corebase
{
    public class CharacterWarehouse : DataWarehouse<Character>
    {
    }
}
