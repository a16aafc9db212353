/*
 * Per-unit stat component. Each time it is enabled, it finds the sibling Unit and resource
 * container and fetches the matching attribute container from the unit database, picking the
 * friendly or enemy table by its own runtime type. Health changes go through the healthPoints
 * setter, which clamps to the range zero to m_MaxHealthPoints and raises OnHealthPointsChanged
 * only when the stored value actually changes. The other properties expose the cached references
 * and serialized values.
 */
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.Units
{
    public class UnitData : MonoBehaviour
    {
        // Events
        public event DelegateHealthPointsChanged OnHealthPointsChanged = null;

        /// <summary>
        /// Listeners receive the already clamped health value, never the raw amount passed to
        /// ChangeHealthPoints.
        /// </summary>
        public delegate void DelegateHealthPointsChanged(float in_NewValue);

        // Member variables
        [SerializeField]
        protected bool m_IsFriendly;
        [SerializeField]
        protected float m_CurrentHealthPoints;
        [SerializeField]
        protected float m_MaxHealthPoints;
        [SerializeField]
        protected float m_AttackInterval;
        [SerializeField]
        protected float m_AttackDamage;

        // References
        protected Unit m_Unit = null;
        protected Game.ResourceContainer m_ResourceContainer;
        protected CustomAttributeContainer m_AttributeContainer = null;

        //###########################
        // C O R E    M E T H O D S
        //###########################
        private void OnEnable()
        {
            OnEnabled();
        }

        private void OnDisable()
        {
            OnDisabled();
        }

        protected virtual void OnEnabled()
        {
            // Both lookups read components from this same GameObject, so a Unit must sit beside
            // this component or the unitType read below fails.
            m_ResourceContainer = this.GetComponent<Game.ResourceContainer>();
            m_Unit = this.GetComponent<Unit>();
            UnitManager.UnitType unitType = m_Unit.unitType;

            // The friendly table is used whenever this component is a FriendlyUnitData or a
            // subclass of it. Every other UnitData reads the enemy table, and both are keyed on
            // the sibling Unit's type.
            if (this is FriendlyUnitData)
            {
                Initialise(GameParams.unitDB.GetFriendlyUnitData(unitType));
            }
            else
            {
                Initialise(GameParams.unitDB.GetEnemyUnitData(unitType));
            }
        }

        protected virtual void OnDisabled()
        {

        }

        /// <summary>
        /// The base version only stores the container, which customAttributes and
        /// attributeContainer then return.
        /// </summary>
        protected virtual void Initialise(CustomAttributeContainer in_UnitData)
        {
            m_AttributeContainer = in_UnitData;
        }

        //############################
        // P U B L I C    M E T H O D S
        //############################
        public virtual void ChangeHealthPoints(float in_Amount)
        {
            // Clamps here and again in the setter. For example, with 10 of 20 HP an amount of -15
            // gives max(-5, 0) = 0 and the event fires with 0, while +15 gives 20.
            healthPoints = Mathf.Min(Mathf.Max(m_CurrentHealthPoints + in_Amount, 0), m_MaxHealthPoints);
        }

        //###############################
        // G E T T E R S   &   S E T T E R S
        //###############################
        public Game.ResourceContainer resources
        {
            get { return m_ResourceContainer; }
        }

        public UnitManager.UnitType unitType
        {
            get { return m_Unit.unitType; }
        }

        public bool isFriendly
        {
            get { return m_IsFriendly; }
        }

        public List<CustomAttribute> customAttributes
        {
            get { return m_AttributeContainer.customAttributes; }
        }

        public CustomAttributeContainer attributeContainer { get { return m_AttributeContainer; } }

        public float maxHealthPoints
        {
            get { return m_MaxHealthPoints; }
        }

        public float healthPoints
        {
            get { return m_CurrentHealthPoints; }
            set
            {
                // Equal values leave the field untouched and raise no event, including a clamped
                // repeat such as further damage at 0 HP.
                value = Mathf.Max(0, Mathf.Min(value, m_MaxHealthPoints));
                if (m_CurrentHealthPoints != value)
                {
                    m_CurrentHealthPoints = value;
                    if (OnHealthPointsChanged != null)
                    {
                        OnHealthPointsChanged(m_CurrentHealthPoints);
                    }
                }
            }
        }
    }
}
