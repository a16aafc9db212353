// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity can't run here): the base of the raycasters; an enabled one on a Canvas lets the host's UI raycast hit that canvas's graphics.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
    }
}
