using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// Where a team's characters start a battle on a map (one point each, in team order) and
    /// where they come back after dying.
    /// </summary>
    [System.Serializable]
    public class TeamSpawnsModel
    {
        public Transform[] spawns;
        public Transform respawn;
    }
}
