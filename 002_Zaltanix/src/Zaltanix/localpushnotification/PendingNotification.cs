namespace localpushnotification
{
    /// <summary>
    /// A local notification to be shown delaySeconds after it is scheduled.
    /// </summary>
    public class PendingNotification
    {
        public readonly string title;
        public readonly string subtitle;
        public readonly string ticker;
        public readonly string sound;
        public readonly double delaySeconds;
        /// <summary>
        /// -1 lets the scheduler number it.
        /// </summary>
        public readonly int id;
        public readonly bool repeats;

        public PendingNotification(string title, string subtitle, string ticker, string sound, double delaySeconds, int id, bool repeats)
        {
            this.title = title;
            this.subtitle = subtitle;
            this.ticker = ticker;
            this.sound = sound;
            this.delaySeconds = delaySeconds;
            this.id = id;
            this.repeats = repeats;
        }
    }
}
