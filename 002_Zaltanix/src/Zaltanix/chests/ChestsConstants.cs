namespace zaltanix.chests
{
    public static class ChestsConstants
    {
        /// <summary>
        /// The status of a chest whose opening has started.
        /// </summary>
        public const string OPENING = "OPENING";
    }
}
