// Stand-in for UnityEngine.Animator, RuntimeAnimatorController, StateMachineBehaviour and AnimatorStateInfo (Unity can't run here): a controller asset holds states with behaviours, lengths and animation events, a default state and transitions on parameters or exit time; the Animator ticks after LateUpdate and plays it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name = "";
        public AnimatorControllerParameterType type = AnimatorControllerParameterType.Trigger;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
    }

    // An animation event of a state's clip: at `time` seconds the Animator sends `function` to its GameObject.
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        // The data's plain argument, if any (a string or a number).
        public object parameter;

        public string function { get { return functionName; } set { functionName = value; } }
    }

    [Serializable]
    public class AnimatorStateData
    {
        public string name = "";
        public float length = 1f;
        public float speed = 1f;
        public bool loop;
        public string tag = "";
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    [Serializable]
    public class AnimatorConditionData
    {
        public string parameter = "";
        // If, IfNot, Greater, Less, Equals, NotEqual
        public string mode = "If";
        public float threshold;
    }

    [Serializable]
    public class AnimatorTransitionData
    {
        // The source state; empty means any state.
        public string from = "";
        public string to = "";
        public AnimatorConditionData[] conditions = new AnimatorConditionData[0];
        public bool hasExitTime;
        public float exitTime = 1f;
        public bool canTransitionToSelf;
    }

    public class RuntimeAnimatorController : Object
    {
        public string defaultState = "";
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public AnimatorStateData[] states = new AnimatorStateData[0];
        public AnimatorTransitionData[] transitions = new AnimatorTransitionData[0];

        internal AnimatorStateData FindState(string in_Name) { return states.FirstOrDefault(s => s.name == in_Name); }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal string m_Tag;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal bool m_Loop;

        /// <summary>
        /// Matches the bare state name or any dotted name ending in it; Unity compares name hashes
        /// against the state's short name or its full path only.
        /// </summary>
        public bool IsName(string name) { return m_Name == name || (m_Name != null && name != null && name.EndsWith("." + m_Name)); }
        public bool IsTag(string tag) { return m_Tag == tag; }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public bool loop { get { return m_Loop; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        /// <summary>
        /// The Animator here only ever calls OnStateEnter, OnStateUpdate and OnStateExit; Unity
        /// also calls OnStateMove and OnStateIK for root motion and IK, and the state-machine enter
        /// and exit callbacks.
        /// </summary>
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public class Animator : Behaviour
    {
        private static readonly List<Animator> g_Animators = new List<Animator>();
        private static bool g_Hooked;

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
        [SerializeField] private AnimatorCullingMode m_CullingMode = AnimatorCullingMode.AlwaysAnimate;
        [SerializeField] private bool m_ApplyRootMotion;

        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private readonly Dictionary<AnimatorStateData, StateMachineBehaviour[]> m_Behaviours = new Dictionary<AnimatorStateData, StateMachineBehaviour[]>();
        private RuntimeAnimatorController m_ActiveController;
        private AnimatorStateData m_State;
        private float m_StateTime;
        private float m_PreviousEventTime;
        private bool m_Initialized;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_ActiveController = null;
                m_State = null;
                m_Initialized = false;
            }
        }

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
        public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
        /// <summary>
        /// applyRootMotion and cullingMode are only stored and nothing here reads them, while Unity
        /// culls and moves the object by them.
        /// </summary>
        public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
        public bool isInitialized { get { return m_Initialized; } }

        private void OnEnable()
        {
            if (!g_Hooked)
            {
                g_Hooked = true;
                // Every Animator ticks once after LateUpdate; Unity evaluates animators after
                // Update and before LateUpdate, and AnimatePhysics ones in the physics step.
                Engine.OnAfterLateUpdate += TickAll;
            }
            g_Animators.Add(this);
        }

        /// <summary>
        /// Only stops ticking and keeps the state and parameters; Unity by default resets them when
        /// the Animator is disabled unless told to keep them.
        /// </summary>
        private void OnDisable() { g_Animators.Remove(this); }

        private bool HasParameter(string in_Name, AnimatorControllerParameterType in_Type)
        {
            if (m_Controller == null)
                return false;
            if (m_Controller.parameters.Any(p => p.name == in_Name && p.type == in_Type))
                return true;
            // Also accepts a name that only some transition's condition uses, whatever its type;
            // Unity knows only declared parameters and warns on others.
            return m_Controller.transitions.Any(t => t.conditions.Any(c => c.parameter == in_Name));
        }

        public void SetTrigger(string name)
        {
            if (HasParameter(name, AnimatorControllerParameterType.Trigger))
                m_Triggers.Add(name);
        }

        public void ResetTrigger(string name) { m_Triggers.Remove(name); }
        /// <summary>
        /// Stores any name without checking; Unity warns when the parameter does not exist.
        /// </summary>
        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        public bool GetBool(string name)
        {
            bool value;
            if (m_Bools.TryGetValue(name, out value))
                return value;
            AnimatorControllerParameter p = m_Controller == null ? null : m_Controller.parameters.FirstOrDefault(x => x.name == name);
            return p != null && p.defaultBool;
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        /// <summary>
        /// Sets the value at once and ignores dampTime and deltaTime; Unity moves the parameter
        /// toward it with damping.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_Floats[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            if (m_Floats.TryGetValue(name, out value))
                return value;
            AnimatorControllerParameter p = m_Controller == null ? null : m_Controller.parameters.FirstOrDefault(x => x.name == name);
            return p != null ? p.defaultFloat : 0f;
        }

        public void SetInteger(string name, int value) { m_Ints[name] = value; }

        public int GetInteger(string name)
        {
            int value;
            if (m_Ints.TryGetValue(name, out value))
                return value;
            AnimatorControllerParameter p = m_Controller == null ? null : m_Controller.parameters.FirstOrDefault(x => x.name == name);
            return p != null ? p.defaultInt : 0;
        }

        public void Rebind()
        {
            m_Floats.Clear();
            m_Ints.Clear();
            m_Bools.Clear();
            m_Triggers.Clear();
            m_State = null;
            m_Initialized = false;
        }

        /// <summary>
        /// Ignores layerIndex and reports the single state; Unity answers for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return StateInfo(m_State, m_StateTime); }

        private static AnimatorStateInfo StateInfo(AnimatorStateData in_State, float in_Time)
        {
            if (in_State == null)
                return default(AnimatorStateInfo);
            return new AnimatorStateInfo
            {
                m_Name = in_State.name,
                m_Tag = in_State.tag,
                m_Length = in_State.length,
                m_Loop = in_State.loop,
                m_NormalizedTime = in_State.length > 0f ? in_Time / in_State.length : 1f,
            };
        }

        private void EnsureController()
        {
            if (m_ActiveController == m_Controller)
                return;
            m_ActiveController = m_Controller;
            m_Behaviours.Clear();
            m_State = null;
        }

        // Each Animator plays its own copies of the controller's behaviours.
        private StateMachineBehaviour[] BehavioursOf(AnimatorStateData in_State)
        {
            StateMachineBehaviour[] copies;
            if (!m_Behaviours.TryGetValue(in_State, out copies))
            {
                copies = in_State.behaviours.Where(b => b != null).Select(b =>
                {
                    StateMachineBehaviour copy = (StateMachineBehaviour)Serializer.Create(b.GetType());
                    Serializer.CopyFields(b, copy, null);
                    copy.name = b.name;
                    return copy;
                }).ToArray();
                m_Behaviours[in_State] = copies;
            }
            return copies;
        }

        private static void TickAll()
        {
            foreach (Animator animator in g_Animators.ToArray())
            {
                if (!animator.m_IsLive || animator.m_Destroyed)
                    continue;
                float dt = animator.m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                animator.Tick(dt * animator.m_Speed);
            }
        }

        private void Tick(float in_DeltaTime)
        {
            EnsureController();
            if (m_Controller == null || m_Controller.states.Length == 0)
                return;
            if (m_State == null)
            {
                AnimatorStateData first = m_Controller.FindState(m_Controller.defaultState) ?? m_Controller.states[0];
                m_Initialized = true;
                ChangeState(first, 0f);
                return;
            }
            AnimatorStateData state = m_State;
            float previous = m_StateTime;
            m_StateTime += in_DeltaTime * state.speed;
            FireEvents(state, previous, m_StateTime);
            if (m_State != state || m_Destroyed)
                return;
            AnimatorTransitionData transition = FindTransition();
            if (transition != null)
            {
                foreach (AnimatorConditionData c in transition.conditions)
                    m_Triggers.Remove(c.parameter);
                // Switches at once; Unity's transitions can blend both states over a duration, and
                // the data here has no such field.
                ChangeState(m_Controller.FindState(transition.to), 0f);
                return;
            }
            AnimatorStateInfo info = StateInfo(m_State, m_StateTime);
            foreach (StateMachineBehaviour b in BehavioursOf(m_State).ToArray())
            {
                if (m_State != state)
                    break;
                try { b.OnStateUpdate(this, info, 0); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private void FireEvents(AnimatorStateData in_State, float in_From, float in_To)
        {
            if (in_State.events.Length == 0 || in_To <= in_From)
                return;
            float length = in_State.length;
            foreach (AnimationEvent e in in_State.events.OrderBy(x => x.time))
            {
                bool fire;
                if (in_State.loop && length > 0f)
                {
                    float cycleFrom = Mathf.Floor(in_From / length), cycleTo = Mathf.Floor(in_To / length);
                    fire = false;
                    for (float cycle = cycleFrom; cycle <= cycleTo && !fire; cycle += 1f)
                    {
                        float t = cycle * length + e.time;
                        fire = t > in_From && t <= in_To || (in_From == 0f && t == 0f && cycle == 0f);
                    }
                }
                else
                {
                    fire = (e.time > in_From || (in_From == 0f && e.time == 0f)) && e.time <= in_To;
                }
                if (fire && m_State == in_State && !m_Destroyed)
                    SendEvent(e);
            }
        }

        private void SendEvent(AnimationEvent in_Event)
        {
            object argument = in_Event.parameter;
            if (argument == null && in_Event.objectReferenceParameter != null)
                argument = in_Event.objectReferenceParameter;
            if (argument == null && !string.IsNullOrEmpty(in_Event.stringParameter))
                argument = in_Event.stringParameter;
            bool received = false;
            foreach (Component c in gameObject.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed)
                    continue;
                bool takesEvent = Messages.Find(c.GetType(), in_Event.functionName).Any(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(AnimationEvent));
                received |= takesEvent ? Messages.SendWithArgument(c, in_Event.functionName, in_Event) : Messages.SendWithArgument(c, in_Event.functionName, argument);
            }
            if (!received)
                Debug.LogError("AnimationEvent '" + in_Event.functionName + "' on animator " + name + " has no receiver!");
        }

        private AnimatorTransitionData FindTransition()
        {
            float normalized = m_State.length > 0f ? m_StateTime / m_State.length : 1f;
            foreach (AnimatorTransitionData t in m_Controller.transitions.OrderBy(x => string.IsNullOrEmpty(x.from) ? 0 : 1))
            {
                bool any = string.IsNullOrEmpty(t.from);
                if (!any && t.from != m_State.name)
                    continue;
                if (any && t.to == m_State.name && !t.canTransitionToSelf)
                    continue;
                if (t.hasExitTime && normalized < t.exitTime)
                    continue;
                if (!t.hasExitTime && t.conditions.Length == 0)
                    continue;
                if (t.conditions.All(Holds))
                    return t;
            }
            return null;
        }

        private bool Holds(AnimatorConditionData in_Condition)
        {
            string p = in_Condition.parameter;
            switch (in_Condition.mode)
            {
                case "If":
                    return m_Triggers.Contains(p) || GetBool(p);
                case "IfNot":
                    return !GetBool(p);
                case "Greater":
                    return (m_Ints.ContainsKey(p) ? GetInteger(p) : GetFloat(p)) > in_Condition.threshold;
                case "Less":
                    return (m_Ints.ContainsKey(p) ? GetInteger(p) : GetFloat(p)) < in_Condition.threshold;
                case "Equals":
                    return GetInteger(p) == (int)in_Condition.threshold;
                case "NotEqual":
                    return GetInteger(p) != (int)in_Condition.threshold;
            }
            return false;
        }

        // The new state's behaviours enter before the old one's exit, as Unity does on an instant transition.
        private void ChangeState(AnimatorStateData in_Next, float in_NormalizedTime)
        {
            if (in_Next == null)
                return;
            AnimatorStateData previous = m_State;
            float previousTime = m_StateTime;
            m_State = in_Next;
            m_StateTime = in_NormalizedTime * in_Next.length;
            AnimatorStateInfo info = StateInfo(in_Next, m_StateTime);
            foreach (StateMachineBehaviour b in BehavioursOf(in_Next).ToArray())
            {
                try { b.OnStateEnter(this, info, 0); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (previous != null)
            {
                AnimatorStateInfo oldInfo = StateInfo(previous, previousTime);
                foreach (StateMachineBehaviour b in BehavioursOf(previous).ToArray())
                {
                    try { b.OnStateExit(this, oldInfo, 0); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}
