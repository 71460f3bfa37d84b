/*
 * Fixes the generic ranking controller to RankingModel so it can be bound as one concrete class.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inbox;
using zaltanix.corebase.user;
using zaltanix.ranking;
using zaltanix.resources;
using Zenject;

namespace Zaltanix.Game
{
    public class RankingController : zaltanix.ranking.RankingController<zaltanix.ranking.RankingModel>
    {
    }
}
