/*
 * Sale bound to its data after creation. Id throws until AssociateWith has been given a non-null
 * model.
 */
namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public class IncrementalSale : IIncrementalSale
    {
        public IncrementalSaleDynamicModel Data { get; private set; }

        public string Id => Data.id;

        public virtual void AssociateWith(IncrementalSaleDynamicModel data)
        {
            Data = data;
        }
    }
}
