// Stand-in for UnityEngine.WWW (Unity can't run here): this device has no network, so a request ends at once with an error and no data.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get { return "Cannot resolve destination host"; } }
        public string text { get { return ""; } }
        public byte[] bytes { get { return new byte[0]; } }
        public float progress { get { return 1f; } }
        public override bool keepWaiting { get { return false; } }
        public void Dispose() { }
    }
}
