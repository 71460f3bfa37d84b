namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public class SaleDynamicModel
    {
        public string id;
    }
}
