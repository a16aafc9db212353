/*
 * Declares a class with no members of its own that derives from PrivateSingleton, parameterized
 * with itself.
 */
using DorneBex.Utils;

namespace DorneBex.BaF.UnityServices
{
    public class UnityAdsIntegration : PrivateSingleton<UnityAdsIntegration>
    {
    }
}
