using UnityEngine;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// Shows one player's account.
    /// </summary>
    public class UserView : MonoBehaviour
    {
        public UserModel Model = new UserModel();
    }
}
