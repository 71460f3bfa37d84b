namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Where the device is, as a geo-IP lookup answers; register and login send it along.
    /// </summary>
    public class GeoIpResult
    {
        public string country;
    }
}
