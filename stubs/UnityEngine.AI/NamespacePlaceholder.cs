// Stand-in for the UnityEngine.AI namespace (Unity can't run here): src only imports it (ZombeeState) and uses nothing from it, so it holds just this placeholder to make the namespace exist.
namespace UnityEngine.AI
{
    // Placeholder so the namespace exists for src's using directive; nothing uses it.
    internal static class NamespacePlaceholder
    {
    }
}
