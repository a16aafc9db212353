// Stand-in for the UnityEngine.Assertions namespace (Unity can't run here): src only imports it (GameLoop) and uses nothing from it, so it holds just this placeholder to make the namespace exist.
namespace UnityEngine.Assertions
{
    // Placeholder so the namespace exists for src's using directive; nothing uses it.
    internal static class NamespacePlaceholder
    {
    }
}
