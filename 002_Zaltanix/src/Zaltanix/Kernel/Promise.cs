namespace Zaltanix.Kernel
{
    /// <summary>
    /// Work that will be done later; MicroTask chains further actions onto it with Then.
    /// </summary>
    public class Promise
    {
    }
}
