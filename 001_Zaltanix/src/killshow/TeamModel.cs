using System.Collections.Generic;

namespace zaltanix.killshow
{
    /// <summary>
    /// A team of the battle and its players.
    /// </summary>
    public class TeamModel
    {
        public int id;
        public List<RoomPlayerModel> players = new List<RoomPlayerModel>();

        public TeamModel(int newId)
        {
            id = newId;
        }
    }
}
