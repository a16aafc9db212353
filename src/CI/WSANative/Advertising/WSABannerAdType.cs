/*
 * Which provider serves a banner ad.
 */
namespace CI.WSANative.Advertising
{
    /// <summary>
    /// The type of banner ad.
    /// </summary>
    public enum WSABannerAdType
    {
        AdDuplex,
        Microsoft
    }
}
