using zaltanix.corebase.user;
using Zenject;

namespace Zaltanix.Frameworks.Clans.Systems
{
    /// <summary>
    /// The local player's clan, as the account holds it.
    /// </summary>
    public class ClanSystem
    {
        [Inject]
        UserController _userController;

        public bool IsMember()
        {
            return !string.IsNullOrEmpty(_userController.View.Model.clanId);
        }
    }
}
