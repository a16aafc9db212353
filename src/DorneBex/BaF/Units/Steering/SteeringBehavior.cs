/*
 * Base class for steering components that feed a UnitMovementController on the same GameObject:
 * each registers with the controller when enabled and deregisters when disabled, and subclasses
 * fill a SteeringOutput in GetSteering. The steered transform is the component's parent, and the
 * blend weight drops to zero while the component is disabled.
 */
using DorneBex.BaF.Hex;
using UnityEngine;

namespace DorneBex.BaF.Units.Steering
{
    [RequireComponent(typeof(UnitMovementController))]
    public abstract class SteeringBehavior : MonoBehaviour, ISteeringBehavior
    {
        #region Protected Members

			// Config
            [SerializeField]
            protected SteeringBehaviorConfig m_Config = new SteeringBehaviorConfig();
            [SerializeField]
            protected float m_MaxSpeed = 1.0f;

			// Refs
            protected HexGrid                m_HexGrid;
            protected IUnitMovementController m_UnitMovementController;
            protected Transform              m_Transform;

        #endregion Protected Members

        #region Public Methods
        /// <summary>
        /// A disabled behaviour reports weight 0, so it adds nothing to the blended steering.
        /// </summary>
        public float weight
        { 
            get{ 
                if(enabled)
                {
                    return m_Config.Weight;
                }

                return 0;
            } 
        }
    


		public float maxSpeed { 
			get { 
				return m_MaxSpeed; 
			}
			set { 
				m_MaxSpeed = value; 
			}
		}

        public SteeringBehaviorConfig config
        {
            get { return m_Config; }
        }

        public abstract void GetSteering(ref SteeringOutput in_SteeringOutput);
        #endregion Public Methods

        #region Unity Methods
        void Start()
        {
            OnStart();
        }
        void Destroy()
        {
            GetComponent<UnitMovementController>().DeregisterSteeringInput(this);
        }
        void OnEnable()
        {
            // The steered transform is the parent, not this object's own transform.
            m_Transform = transform.parent;
			m_UnitMovementController = GetComponent<UnitMovementController>();
            // Enabling adds this behaviour to the controller's inputs and OnDisable removes it, so
            // toggling enabled switches its steering on and off.
            GetComponent<UnitMovementController>().RegisterSteeringInput(this);
        }

        void OnDisable()
        {
            GetComponent<UnitMovementController>().DeregisterSteeringInput(this);
        }
        #endregion Unity Methods

        #region ISteeringBehavior Methods
        public bool IsVisualDebuggingEnabled()
        {
            return m_Config.ShowDebug;
        }

        public Color GetDebugColor()
        {
            return m_Config.DebugColor;
        }
        #endregion ISteeringBehavior Methods

        #region Virtual Methods
        public virtual void OnStart() {}
        #endregion Virtual Methods

        public void SetHexGrid(HexGrid in_HexGrid)
        {
            m_HexGrid = in_HexGrid;
        }

        protected float GetRotationToVelocity(Vector3 in_Velocity, Vector3 in_Forward)
        {
            return 0f;
        }
    }
}
