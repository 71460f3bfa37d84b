/*
 * A sale that is bound to its dynamic data after it is created.
 */
namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public interface ISale
    {
        string Id { get; }
        void AssociateWith(SaleDynamicModel data);
    }
}
