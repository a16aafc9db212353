// Stand-in for the UnityEngine.SocialPlatforms.GameCenter namespace (Unity can't run here): src only imports it (LevelEvaluationMenu) and uses nothing from it, so it holds just this placeholder to make the namespace exist.
namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Placeholder so the namespace exists for src's using directive; nothing uses it.
    internal static class NamespacePlaceholder
    {
    }
}
