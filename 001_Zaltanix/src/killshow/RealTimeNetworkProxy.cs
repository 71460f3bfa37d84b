namespace zaltanix.killshow
{
    /// <summary>
    /// What the realtime service last answered: the error code of the last failed join (0 when
    /// none since it was cleared).
    /// </summary>
    public static class RealTimeNetworkProxy
    {
        public static short lastErrorCode;
    }
}
