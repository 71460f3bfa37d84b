/*
 * Kinds of gacha reward; NONE is first, so it is the enum's default value.
 */
namespace zaltanix.coreserver.gachas
{
    public enum GachaType
    {
        NONE,
        RESOURCES,
        ITEMS,
        CHARACTERS,
        SKINS
    }
}
