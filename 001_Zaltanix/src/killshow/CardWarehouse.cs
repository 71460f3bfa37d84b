namespace zaltanix.killshow
{
    /// <summary>
    /// The player's cards, by card id. A card needs no other model.
    /// </summary>
    public class CardWarehouse : zaltanix.corebase.DataWarehouse<CardModel>
    {
    }
}
