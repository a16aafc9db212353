/*
 * Vertical position of an advert: top, bottom or centre.
 */
namespace CI.WSANative.Advertising
{
    /// <summary>
    /// Advert vertical placement.
    /// </summary>
    public enum WSAAdVerticalPlacement
    { 
        Top,
        Bottom,
        Centre
    }
}
