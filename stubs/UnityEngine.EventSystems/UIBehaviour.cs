// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity can't run here): the base of the UI components, with the overridable messages and IsActive().
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        // Active in the hierarchy and enabled.
        public virtual bool IsActive() { return isActiveAndEnabled; }

        public bool IsDestroyed() { return this == null; }
    }
}
