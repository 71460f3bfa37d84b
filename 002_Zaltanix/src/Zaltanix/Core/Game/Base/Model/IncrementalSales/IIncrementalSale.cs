/*
 * An incremental sale that is bound to its dynamic data after it is created.
 */
namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public interface IIncrementalSale
    {
        string Id { get; }
        void AssociateWith(IncrementalSaleDynamicModel data);
    }
}
