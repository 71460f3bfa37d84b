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
    }
}
