using UnityEngine;
using Zenject;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// The local player's account, through the view the scene gives it.
    /// </summary>
    public class UserController : MonoBehaviour
    {
        public UserView InitialView;

        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;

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
        /// The amount of the resource in the player's data; 0 for none.
        /// </summary>
        public int GetResourceAmount(string resourceId)
        {
            PlayerDynamicModel player = _gameDynamicModel.GetPlayer(View.Model.id_user);
            int amount;
            return player != null && player.resources.TryGetValue(resourceId, out amount) ? amount : 0;
        }

        /// <summary>
        /// Changes the amount in the player's data here only; the server keeps its own count.
        /// </summary>
        public void AddResourceAmount(string resourceId, int amount)
        {
            PlayerDynamicModel player = _gameDynamicModel.GetPlayer(View.Model.id_user);
            if (player != null)
            {
                player.resources[resourceId] = GetResourceAmount(resourceId) + amount;
            }
        }
    }
}
