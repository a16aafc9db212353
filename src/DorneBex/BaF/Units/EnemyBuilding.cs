/*
 * Turns the base Unit destroyed notification of an enemy building into two events: a static one
 * for listeners watching every enemy building and an instance one for listeners of this building
 * only.
 */
using UnityEngine;

using DorneBex.BaF.Game;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.Units
{
	public class EnemyBuilding : Unit 
	{
		public delegate void DelegateEnemyBuildingDestroyed(EnemyBuilding in_Building);

        [SerializeField]
		private Transform m_WeaponTarget;

		protected override void OnDisabled ()
		{
			base.OnDisabled ();

			OnUnitDestroyed -= HandleUnitDestroyed;
		}
		
		protected override void OnEnabled()
		{
			base.OnEnabled();

			OnUnitDestroyed -= HandleUnitDestroyed;
			OnUnitDestroyed += HandleUnitDestroyed;
		}

        public Vector3 weaponTarget
		{
			get { return m_WeaponTarget.position; }
		}

        public static event DelegateEnemyBuildingDestroyed OnEnemyBuildingDestroyed;
		public event DelegateEnemyBuildingDestroyed OnThisEnemyBuildingDestroyed;

        /// <summary>
        /// The static event fires before the instance event; both pass this building rather than
        /// the unit argument.
        /// </summary>
        private void HandleUnitDestroyed(Unit in_Unit)
        {
            if (OnEnemyBuildingDestroyed != null)
				OnEnemyBuildingDestroyed(this);

			if (OnThisEnemyBuildingDestroyed != null)
				OnThisEnemyBuildingDestroyed(this);
		}
	}
}
