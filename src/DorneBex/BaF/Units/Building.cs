/*
 * Base for player buildings: it registers with UnitManager when spawned and sizes a child
 * ProximityCollider sphere to the unit's range of influence times a stored factor, announcing each
 * new range through OnUpdateProximityCollider.
 */
using UnityEngine;

using DorneBex.BaF.Game;
using DorneBex.BaF.Audio;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.Units
{
	[RequireComponent(typeof(ResourceContainer))]
	public class Building : Unit 
	{
        /// <summary>
        /// Last factor applied to the range; 1 means unscaled, and isRadiusIncreased reports any
        /// value above 1.
        /// </summary>
        private float m_RangeFactor = 1.0f;

        public delegate void DelegateUpdateProximityCollider(float in_Range);
        public event DelegateUpdateProximityCollider OnUpdateProximityCollider;

		protected override void OnEnabled()
		{
			base.OnEnabled();

			m_AIController = GetComponentInChildren<UnitAIController>();
		}

		protected override void OnDisabled()
		{
			base.OnDisabled();

			// Only a UnitAIController has its stack destroyed; any other controller type is left
			// as is.
			UnitAIController aiController = m_AIController as UnitAIController;
			if (aiController != null)
				aiController.DestroyStack();
		}

       
        protected void UpdateProximityCollider()
        {
            UpdateProximityCollider(m_RangeFactor);
		}

        /// <summary>
        /// Stores the factor so later parameterless updates reuse it, then sets the radius to range
        /// of influence times factor; for example, range 4 and factor 1.5 give 6. The hive type is
        /// skipped: neither the collider nor the event is touched.
        /// </summary>
        public void UpdateProximityCollider(float in_Factor)
        {
            m_RangeFactor = in_Factor;

            if (m_UnitType != UnitManager.UnitType.Hive)
            {
                SphereCollider collider = transform.FindChild("ProximityCollider").GetComponent<SphereCollider>();
                if (collider != null)
                    collider.radius = (m_UnitData as FriendlyUnitData).rangeOfInfluence * in_Factor;

                if (OnUpdateProximityCollider != null)
                    OnUpdateProximityCollider((m_UnitData as FriendlyUnitData).rangeOfInfluence * in_Factor);
            }
        }

        public float proximityRadius
		{
			get { return transform.FindChild("ProximityCollider").GetComponent<SphereCollider>().radius; }
		}

        public bool isRadiusIncreased
        {
            get { return m_RangeFactor > 1.0f; }
        }
		
		protected override void OnSpawned()
		{
			try 
            {
				base.OnSpawned();
				
				if(UnitManager.Instance() != null)
					UnitManager.Instance().RegisterBuilding(this);

                UpdateProximityCollider();
			}
			catch(System.Exception e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException(e);
			}
		}
		
		protected override void OnDespawned()
		{
			try 
            {
				base.OnDespawned();
			
				if(UnitManager.Instance() != null)
					UnitManager.Instance().DeregisterBuilding(this);
			}
			catch(System.Exception e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException(e);
			}
		}
		
	}
}
