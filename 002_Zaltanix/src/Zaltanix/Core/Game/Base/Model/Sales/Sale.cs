/*
 * Sale bound to its data by AssociateWith. Id reads that data, so it fails before binding.
 */
namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public class Sale : ISale
    {
        public SaleDynamicModel Data { get; private set; }

        public string Id => Data.id;

        public virtual void AssociateWith(SaleDynamicModel data)
        {
            Data = data;
        }
    }
}
