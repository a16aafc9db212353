// Stand-in for the UnityEngine.iOS namespace (Unity can't run here): src only imports it (PrivacyPolicyMenu) and uses nothing from it, so it holds just this placeholder to make the namespace exist.
namespace UnityEngine.iOS
{
    // Placeholder so the namespace exists for src's using directive; nothing uses it.
    internal static class NamespacePlaceholder
    {
    }
}
