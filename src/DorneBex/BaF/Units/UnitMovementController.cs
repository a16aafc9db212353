/*
 * Moves a unit by blending registered steering behaviors on every physics step. Each behavior's
 * velocity is scaled by its weight and summed, the total is fed to a Kinematic that caps speed,
 * and the parent transform eases toward the kinematic position and orientation. The controller
 * initialises lazily on the first FixedUpdate after each enable. It raises OnArrivedAtTarget once
 * the parent rests within 0.2 units of targetPosition on the XZ plane. Callers drive it by
 * registering behaviors, setting targetPosition or a path, and toggling stop or slow-down.
 */
using UnityEngine;
using System.Collections.Generic;
using DorneBex.Utils;
using DorneBex.Utils.PathFinding;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units.Steering;

namespace DorneBex.BaF.Units
{
    /// <summary>
    /// SteeringBehaviors with higher weights will be give priority over others
    /// </summary>
    public class UnitMovementController : MonoBehaviour, IUnitMovementController
    {
        public event DelegateArrivedAtTarget OnArrivedAtTarget;

        #region Data
        [SerializeField]
        private float m_MaxSpeed = 1.0f;
        [SerializeField]
        private float m_MinSpeed = 1.0f;
        [SerializeField]
        private float m_SlowDownFactor = 1.0f;
        [SerializeField]
        private float m_LinearSmoothing = 5.0f;
        [SerializeField]
        private float m_RotationalSmoothing = 3.0f;
        [SerializeField]
        private float m_CurrentSpeed = 0.0f;
        [SerializeField]
        private bool m_Stopped = false;
        [SerializeField]
        private bool m_ShowDebug = false;
        [SerializeField]
        private Color m_DebugColor;
        /// <summary>
        /// Zero recomputes steering every FixedUpdate. A positive value recomputes only once
        /// m_UpdateTimer runs out, while smoothing toward the kinematic still happens every step.
        /// </summary>
        [SerializeField]
        private float m_UpdateInterval = 0.0f;
        private float m_UpdateTimer = 0.0f;

        private Vector3 m_TargetPosition = Vector3.zero;
        private Steering.Kinematic m_Kinematic;
        private List<ISteeringBehavior> m_SteeringBehaviors = new List<ISteeringBehavior>();
        private List<DebugData> m_DebugData = new List<DebugData>();
        private Transform m_Transform;
        private Steering.SteeringOutput m_CurrentSteeringOutput = new Steering.SteeringOutput();
        private Steering.SteeringOutput m_WeightedSteeringOutput = new Steering.SteeringOutput();
        /// <summary>
        /// Cleared by the targetPosition setter and set when the arrival event fires, so the event
        /// fires once per target.
        /// </summary>
        private bool m_ArrivalEventFired = false;
        private bool m_Initialised = false;
        #endregion

        #region Monobehaviour Methods
        void Awake()
        {
            // Hacky work around for scaling issue
            m_Transform = transform.parent;
        }

        void Start()
        {
        }

        void OnEnable()
        {
            // Cleared on each enable so the next FixedUpdate rebuilds the Kinematic from the
            // current position; the path is cleared and movement resumed.
            m_Initialised = false;
            SetPath(null);
            m_Stopped = false;
        }

        void FixedUpdate()
        {
            if (m_Initialised == false)
            {
                Initialise();
            }

            CalculateSteering();

            // Check if reached target yet
            float distance = Vector2.Distance(new Vector2(m_TargetPosition.x, m_TargetPosition.z), new Vector2(m_Transform.position.x, m_Transform.position.z));
            // Both conditions must hold: within 0.2 units horizontally and slower than 0.05.
            // Passing through the target at speed therefore does not count as arriving.
            if (m_ArrivalEventFired == false && distance < 0.2f && speed < 0.05f)
            {
                m_ArrivalEventFired = true;
                if (OnArrivedAtTarget != null)
                {
                    OnArrivedAtTarget();
                }
            }
        }
        #endregion

        #region Init Methods
        void Initialise()
        {
            m_Initialised = true;
            m_Kinematic = new Steering.Kinematic(m_Transform.position);

            targetPosition = m_Transform.position; // Prevents staying idle if mobile unit doesnt get an instruction
            // Assigning through the setter pushes the speed to every behavior registered so far
            // whose config uses the global max speed.
            maxSpeed = m_MaxSpeed;
        }
        #endregion

        #region Update Methods
        private void CalculateSteering()
        {
            if(m_UpdateTimer <= 0.0f || m_UpdateInterval == 0.0f)
            {
                // Only velocity parts are weighted and summed; each behavior's angular output
                // reaches only the debug data.
                m_WeightedSteeringOutput.Reset();

                // While stopped, the weighted output stays at zero but the Kinematic is still
                // updated with it.
                if (m_Stopped == false)
                {
                    m_DebugData.Clear();

                    for (int i = 0; i < m_SteeringBehaviors.Count; i++)
                    {
                        ISteeringBehavior steeringBehavior = m_SteeringBehaviors[i];

                        m_CurrentSteeringOutput.Reset();
                        steeringBehavior.GetSteering(ref m_CurrentSteeringOutput);

                        m_WeightedSteeringOutput.velocity += m_CurrentSteeringOutput.velocity * steeringBehavior.weight;

                        if (m_ShowDebug && steeringBehavior.IsVisualDebuggingEnabled())
                        {
                            m_DebugData.Add(new DebugData(m_CurrentSteeringOutput.velocity * steeringBehavior.weight, m_CurrentSteeringOutput.angular, steeringBehavior.GetDebugColor()));
                        }
                    }
                }

                // The speed cap is max(m_MaxSpeed × m_SlowDownFactor, minSpeed), so with max 4 and
                // min 1, a factor of 0.5 gives 2 and 0.1 gives 1. The step time is fixedDeltaTime
                // without an interval; otherwise it is the interval minus the zero-or-negative
                // timer, e.g. 0.1 − (−0.02) = 0.12.
                m_Kinematic.Update(m_WeightedSteeringOutput, Mathf.Max(m_MaxSpeed * m_SlowDownFactor, minSpeed), m_UpdateInterval > 0.0f ? m_UpdateInterval - m_UpdateTimer : Time.fixedDeltaTime);
                m_CurrentSpeed = m_Kinematic.velocity.magnitude;

                m_UpdateTimer = m_UpdateInterval;
            }
            if (m_UpdateInterval > 0.0f)
            {
                m_UpdateTimer -= Time.deltaTime;
            }

            // If using an override steering then you wont want to use orientation to set your direction
            m_Transform.position = Vector3.Lerp(m_Transform.position, m_Kinematic.position, Time.fixedDeltaTime * m_LinearSmoothing);

            // Position and rotation move only a fraction, fixedDeltaTime × smoothing, of the way
            // each step, so the parent trails the Kinematic. An identity orientation leaves
            // rotation unchanged.
            Quaternion orientation = m_Kinematic.orientation;
            if (orientation != Quaternion.identity)
            {
                m_Transform.rotation = Quaternion.Slerp(m_Transform.rotation, orientation, Time.fixedDeltaTime * m_RotationalSmoothing);
            }

            if (m_ShowDebug)
            {
                Vector3 futurePosition = m_Transform.position + m_Kinematic.velocity * Time.smoothDeltaTime;
                Debug.DrawLine(m_Transform.position, futurePosition, m_DebugColor);
                Debug.DrawLine(m_Transform.position, m_TargetPosition, m_DebugColor);

                for (int i = 0; i < m_DebugData.Count; i++)
                {
                    DebugData debugData = m_DebugData[i];
                    Debug.DrawLine(m_Transform.position, m_Transform.position + debugData.linearAcceleration, debugData.color);
                }
            }
        }
        #endregion

        #region Interface
        public void RegisterSteeringInput(ISteeringBehavior in_SteeringInput)
        {
            // Repeat registrations are ignored. When a Level exists, the behavior receives its hex
            // grid before being added.
            if (m_SteeringBehaviors.Contains(in_SteeringInput) == false)
            {
                if (Level.Instance() != null)
                {
                    in_SteeringInput.SetHexGrid(Level.Instance().GetHexGrid());
                }

                m_SteeringBehaviors.Add(in_SteeringInput);
            }
        }

        public void DeregisterSteeringInput(ISteeringBehavior in_SteeringInput)
        {
            m_SteeringBehaviors.Remove(in_SteeringInput);
        }

        public void StopMovement()
        {
            m_Stopped = true;
        }

        public void StartMovement()
        {
            m_Stopped = false;
        }

        public void ClearEventSubscriptions()
        {
            OnArrivedAtTarget = null;
        }

        /// <summary>
        /// Replaces rather than multiplies the current factor; 1 restores full speed, and the
        /// effective cap never drops below minSpeed.
        /// </summary>
        public void SlowDown(float in_Value)
        {
            m_SlowDownFactor = in_Value;
        }

        /// <summary>
        /// Looks up a component on this GameObject rather than in the registered list, so it can
        /// return a behavior that was never registered.
        /// </summary>
        public T GetBehavior<T>() where T : SteeringBehavior
        {
            return GetComponent<T>();
        }

        /// <summary>
        /// Forwards the path to every registered FollowPath; with none registered the call does
        /// nothing. OnEnable passes null here.
        /// </summary>
        public void SetPath(List<Tile> in_Path)
        {
            for (int i = 0; i < m_SteeringBehaviors.Count; i++)
            {
                SteeringBehavior probablyFollowPath = m_SteeringBehaviors[i] as SteeringBehavior;
                if (probablyFollowPath is FollowPath)
                {
                    (probablyFollowPath as FollowPath).SetPath(in_Path);
                }
            }
        }
        #endregion

        #region Properties

        public Vector3 targetPosition
        {
            get
            {
                return m_TargetPosition;
            }
            set
            {
                m_TargetPosition = value;
                // Height is dropped so the target matches the XZ-plane arrival check. Setting any
                // target, even the same one, re-arms the arrival event.
                m_TargetPosition.y = 0.0f;
                m_ArrivalEventFired = false;
            }
        }

        public float speed
        {
            get
            {
                return m_CurrentSpeed;
            }
        }

        public float maxSpeed
        {
            get
            {
                return m_MaxSpeed;
            }
            set
            {
                // Kept at or above m_MinSpeed, then copied to each registered behavior whose
                // config has UseGlobalMaxSpeed set.
                m_MaxSpeed = Mathf.Max(value, m_MinSpeed);

                for (int i = 0; i < m_SteeringBehaviors.Count; i++)
                {
                    SteeringBehavior steeringBehavior = m_SteeringBehaviors[i] as SteeringBehavior;
                    if (steeringBehavior.config.UseGlobalMaxSpeed)
                    {
                        steeringBehavior.maxSpeed = m_MaxSpeed;
                    }
                }
            }
        }

        public float minSpeed
        {
            get
            {
                return m_MinSpeed;
            }
            set
            {
                m_MinSpeed = value;
                // Raising the minimum lifts m_MaxSpeed by assigning the field directly, so
                // registered behaviors keep their previous max speed.
                m_MaxSpeed = Mathf.Max(m_MinSpeed, m_MaxSpeed);
            }
        }

        public Vector3 velocity
        {
            get
            {
                return m_Kinematic.velocity;
            }
        }

        #endregion
    }
}
