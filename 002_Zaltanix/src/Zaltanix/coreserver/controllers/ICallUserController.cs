/*
 * Register and Login report by callback: a plain action on success, and on failure an action given
 * two ints; geolocation data is passed in.
 */
using System;

namespace zaltanix.coreserver.controllers
{
    public interface ICallUserController
    {
        void Register(Action actionRegisterCompleted, Action<int, int> actionRegisterFailed, zaltanix.coreserver.calls.GeoIpResult geoData);
        void Login(Action actionLoginCompleted, Action<int, int> actionLoginFailed, zaltanix.coreserver.calls.GeoIpResult geoData);
    }
}
