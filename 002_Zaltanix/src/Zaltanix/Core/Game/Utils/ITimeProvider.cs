using System;

namespace Zaltanix.Core.Game.Utils
{
    /// <summary>
    /// The clock that times are measured on: the server's.
    /// </summary>
    public interface ITimeProvider
    {
        DateTime GetServerTime();
    }
}
