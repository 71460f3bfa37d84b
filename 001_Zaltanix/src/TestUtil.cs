using System;

/// <summary>
/// Helpers of the integration tests.
/// </summary>
public static class TestUtil
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Seconds since 1970-01-01 UTC; a local or unspecified time counts as local.
    /// </summary>
    public static double UnixTimestampFromDateTime(DateTime dateTime)
    {
        return (dateTime.ToUniversalTime() - Epoch).TotalSeconds;
    }
}
