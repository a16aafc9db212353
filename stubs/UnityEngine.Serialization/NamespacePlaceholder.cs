// Stand-in for the UnityEngine.Serialization namespace (Unity can't run here): src only imports it (Misc and WeaponAttributeContainer) and uses nothing from it, so it holds just this placeholder to make the namespace exist.
namespace UnityEngine.Serialization
{
    // Placeholder so the namespace exists for src's using directive; nothing uses it.
    internal static class NamespacePlaceholder
    {
    }
}
