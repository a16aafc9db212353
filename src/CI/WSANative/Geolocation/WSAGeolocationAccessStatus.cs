/*
 * Geolocation permission state with explicit values: Unspecified is 0, Allowed is 1 and Denied is
 * 2.
 */
namespace CI.WSANative.Geolocation
{
    /// <summary>
    /// Enumeration identifies whether the application can specify an accuracy that's less than that provided by cell tower/WiFi location data or rough geographic area.
    /// </summary>
    public enum WSAGeolocationAccessStatus
    {
        Unspecified = 0,
        Allowed = 1,
        Denied = 2
    }
}
