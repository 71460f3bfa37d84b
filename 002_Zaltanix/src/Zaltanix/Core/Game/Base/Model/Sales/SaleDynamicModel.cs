namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// A sale offered to the player: the in-app it sells, from start_time until end_time (Unix
    /// seconds, end excluded).
    /// </summary>
    public class SaleDynamicModel
    {
        public string id;
        public string in_app;
        public int start_time;
        public int end_time;
    }
}
