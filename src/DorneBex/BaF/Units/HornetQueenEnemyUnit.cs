/*
 * Handles the hornet queen's death. The child Animator is detached from the unit and kept at its
 * world position, then triggered with "Die", and the base death handling runs after that. Health
 * changes above zero never reach the base handler.
 */
namespace DorneBex.BaF.Units
{
	using UnityEngine;
	using System.Collections;

	public class HornetQueenEnemyUnit : EnemyMobileUnit
	{
		protected override void OnHealthPointsChanged (float in_NewValue)
		{
			if (in_NewValue <= 0)
			{
				var animator = GetComponentInChildren <Animator> ();
				var trans = animator.transform;
				var worldPosition = trans.position;
				animator.SetTrigger ("Die");
				// Unparenting lets the death animation keep playing where it is, separate from the
				// unit.
				animator.transform.parent = null;
				trans.position = worldPosition;
				
				base.OnHealthPointsChanged (in_NewValue);
			}
		}
		
		/// <summary>
		/// Runs the same steps as a coroutine, but waits one second before the base handling.
		/// </summary>
		IEnumerator OnHealthPointChangeDelayed (float in_NewValue)
		{
			var animator = GetComponentInChildren <Animator> ();
			var trans = animator.transform;
			var worldPosition = trans.position;
			animator.SetTrigger ("Die");
			animator.transform.parent = null;
			trans.position = worldPosition;
			yield return new WaitForSeconds (1.0f);		
			
			base.OnHealthPointsChanged (in_NewValue); 
		}
	}
}
