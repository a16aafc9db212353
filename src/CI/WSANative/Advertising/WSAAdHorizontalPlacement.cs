/*
 * Horizontal position of an advert: left, right or centre.
 */
namespace CI.WSANative.Advertising
{
    /// <summary>
    /// Advert horizontal placement.
    /// </summary>
    public enum WSAAdHorizontalPlacement
    {
        Left,
        Right,
        Centre
    }
}
