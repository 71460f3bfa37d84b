using zaltanix.ranking;
using Zenject;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Asks the server for the rankings; the reply's rankingData fills the ranking controller,
    /// which restarts the expiry of each ranking it receives.
    /// </summary>
    public class CallRefreshRanking : CallSessionBinded
    {
        [Inject]
        public IRankingController rankingData;

        public CallRefreshRanking()
        {
            command = "/Ranking/Refresh";
        }

        public class Factory : CallCreator<CallRefreshRanking>
        {
        }
    }
}
