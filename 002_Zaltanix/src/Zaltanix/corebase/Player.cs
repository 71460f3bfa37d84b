/*
 * Holds a player's dynamic data, set by Init; Id reads it, so Init comes first.
 */
namespace zaltanix.corebase
{
    public class Player
    {
        public PlayerDynamicModel Data { get; private set; }

        public void Init(PlayerDynamicModel data)
        {
            Data = data;
        }

        public string Id
        {
            get { return Data.id; }
        }
    }
}
