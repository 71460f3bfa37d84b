/*
 * Declares a factory that produces server calls, and a geolocation service that reports by
 * callback and exposes a geoData result.
 */
using System;

namespace zaltanix.coreserver.calls
{
    public interface ICallCreator
    {
        CallBase CreateCall();
    }

    public interface ICallGeoIp
    {
        GeoIpResult geoData { get; }
        void Localize(Action<GeoIpResult> onOk, Action onFail);
    }
}
