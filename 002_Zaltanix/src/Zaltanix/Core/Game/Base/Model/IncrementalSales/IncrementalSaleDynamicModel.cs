/*
 * The player's data for an incremental sale, which holds only its id.
 */
namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public class IncrementalSaleDynamicModel
    {
        public string id;
    }
}
