/// <summary>
/// Empty component that Unity allows at most once per GameObject.
/// </summary>
[UnityEngine.DisallowMultipleComponent]
public class SteamManager : UnityEngine.MonoBehaviour
{
}
