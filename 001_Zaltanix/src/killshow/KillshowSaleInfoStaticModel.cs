namespace zaltanix.killshow
{
    /// <summary>
    /// How a sale is shown: its banner, title and subtitle keys, its background colour (a
    /// ColorLibrary name) and effect, the label of what it is worth (xvalue, as "x3") and its gold
    /// bonus.
    /// </summary>
    public class KillshowSaleInfoStaticModel
    {
        public string id;
        public string banner_name;
        public string title_key;
        public string subtitle_key;
        public string background_color_library_name;
        public string background_fx_name;
        public string xvalue;
        public int gold_bonus;
    }
}
