namespace zaltanix.corebase
{
    /// <summary>
    /// A chest's template: how it is named and shown, the gacha it gives (per arena variant, in
    /// the gacha views), the seconds it takes to open, and what opening it at once costs for the
    /// whole time (less as the time runs out).
    /// </summary>
    public class ChestStaticModel
    {
        public string id;
        public string name;
        public string icon;
        public string view;
        public string gacha;
        public int time_to_open;
        public int open_price;
    }
}
