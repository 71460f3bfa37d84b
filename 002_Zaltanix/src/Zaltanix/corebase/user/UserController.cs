using UnityEngine;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// The local player's account, through the view the scene gives it.
    /// </summary>
    public class UserController : MonoBehaviour
    {
        public UserView InitialView;

        public UserView View
        {
            get { return InitialView; }
        }

        public string GetNick()
        {
            return View.Model.nick.Value;
        }

        public int GetElo()
        {
            return View.Model.elo.Value;
        }

        /// <summary>
        /// 0 for a resource the player has none of.
        /// </summary>
        public int GetResourceAmount(string resourceId)
        {
            int amount;
            return View.Model.resources.TryGetValue(resourceId, out amount) ? amount : 0;
        }

        /// <summary>
        /// Changes the amount held here only; the server keeps its own count.
        /// </summary>
        public void AddResourceAmount(string resourceId, int amount)
        {
            View.Model.resources[resourceId] = GetResourceAmount(resourceId) + amount;
        }
    }
}
