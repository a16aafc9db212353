// Stand-in for the SuperSplines namespace (the library can't be had here): src only imports it (ShopLevelPackageController, WaveIndicatorController) and uses nothing from it, so it holds just this placeholder to make the namespace exist.
namespace SuperSplines
{
    // Placeholder so the namespace exists for src's using directives; nothing uses it.
    internal static class NamespacePlaceholder
    {
    }
}
