namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Creates a new player on the server; besides the session, the reply holds the password that
    /// later logins send.
    /// </summary>
    public class CallUserRegister : CallUserSession
    {
        public string password;

        public CallUserRegister()
        {
            command = "/User/Register";
        }

        public class Factory : CallCreator<CallUserRegister>
        {
        }
    }
}
