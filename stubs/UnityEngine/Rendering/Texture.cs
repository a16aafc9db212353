// Stand-in for UnityEngine.Texture and Texture2D (Unity can't run here): named blank images; the asset loader makes one per name.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture() { }
    }

    public sealed class Texture2D : Texture
    {
        private Texture2D() { }
    }
}
