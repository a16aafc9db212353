// Stand-in for Unity IAP's store name constants (the stores can't be reached here): the names a product's store-specific ids are filed under.
namespace UnityEngine.Purchasing
{
    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class WindowsStore
    {
        public const string Name = "WinRT";
    }
}
