/*
 * Spawns a replacement enemy when the host enemy is destroyed. HandleUnitDestroyed creates an
 * enemy of the configured type and gives it the destroyed unit's coords and this object's position
 * and rotation. It then copies the destroyed unit's FollowPath state into the new unit so that it
 * continues along the same path, and returns the new unit.
 */
namespace DorneBex.BaF.Units
{
	using DorneBex.BaF.Units.Steering;
	using UnityEngine;

	[RequireComponent (typeof(EnemyMobileUnit))]
	public class SpawnOnDeath : MonoBehaviour
	{
		[SerializeField]
		private UnitManager.UnitType
			m_UnitType;

		void OnEnable ()
		{
		}

		void OnDisable ()
		{
		}

		public EnemyMobileUnit HandleUnitDestroyed (Unit in_Unit)
		{
			var unit = UnitManager.Instance ().CreateEnemyUnit (m_UnitType) as EnemyMobileUnit;

			unit.coords = in_Unit.coords; 
			unit.transform.position = transform.position;
			unit.transform.rotation = transform.rotation;

			var path = unit.movementController.GetBehavior <FollowPath>();

			var enemyUnit = in_Unit as EnemyMobileUnit;
			// The destroyed unit is cast to EnemyMobileUnit, and its path values are copied into
			// the new unit's FollowPath, which is passed by ref.
			enemyUnit.movementController.GetBehavior <FollowPath> ().CopyValues (ref path);

			return unit;
		}
	}
}
