using zaltanix.coreserver.gachas;

namespace zaltanix.coreserver.calls.gachas
{
    /// <summary>
    /// One prize the server gave: Type says what kind, json is the id of what was won (a
    /// resource, an item...), value the amount, characters_created the characters it made for the
    /// player.
    /// </summary>
    public class GachaPrizesModel
    {
        public GachaType Type;
        public string json;
        public int value;
        public string[] characters_created;
    }
}
