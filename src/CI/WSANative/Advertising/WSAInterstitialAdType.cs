/*
 * Which provider serves an interstitial ad; it has one more option than the banner enum.
 */
namespace CI.WSANative.Advertising
{
    /// <summary>
    /// The type of interstitial ad.
    /// </summary>
    public enum WSAInterstitialAdType
    {
        AdDuplex,
        Microsoft,
        Vungle
    }
}
