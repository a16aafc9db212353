// Stand-in for UnityEngine.Font (Unity can't run here): a named blank font; the asset loader makes one per name.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }
    }
}
