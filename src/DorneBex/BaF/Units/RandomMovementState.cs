/*
 * Wander state that moves a unit one hex at a time. It shuffles the neighbour coordinates and
 * paths, with moth block flags, to the first one that is not blocked. Each arrival reported by the
 * movement controller picks the next step, so wandering continues for as long as the handler stays
 * subscribed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorneBex.Utils.PathFinding;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units
{
	public class RandomMovementState : UnitAIFSMState
	{
		
		public RandomMovementState()
			: base()
		{
		}

		void OnEnable()
		{
		}
		
		void OnDisable()
		{
			m_AIController.movementController.OnArrivedAtTarget -= HandleArrivedAtTarget;
		}
		
		public override void OnEnter()
		{
			base.OnEnter();
			// Remove-then-add keeps a single arrival handler across re-entries.
			m_AIController.movementController.OnArrivedAtTarget -= HandleArrivedAtTarget;
			m_AIController.movementController.OnArrivedAtTarget += HandleArrivedAtTarget;
			RefreshPath();
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		public override void OnExit()
		{
			base.OnExit();
		}
		
		IEnumerator RefreshPathRoutine()
		{
			yield return new WaitForEndOfFrame();
			RefreshPath();
		}
		
		void RefreshPath()
		{
			
			AxialCoords[] neighborCoords = AxialCoords.GetAllNeighborCoords(m_AIController.unit.coords);
			
			Shuffle(ref neighborCoords);
			
			// If every neighbour is blocked, targetCoord keeps this default-constructed value.
			AxialCoords targetCoord = new AxialCoords();
			
			for (int i = 0; i < neighborCoords.Length; i++) {
				
				if(!Level.Instance().GetHexGrid().IsTileBlocked(neighborCoords[i], DorneBex.BaF.Hex.BlockFlags.MOTH_BLOCKFLAGS))
				{
					
					targetCoord = neighborCoords[i];
					
					break;
				}
			}
			
			List<Tile> path = Level.Instance().GetHexGrid().GetPathFinder().GetPath(m_AIController.unit.coords, targetCoord, DorneBex.BaF.Hex.BlockFlags.MOTH_BLOCKFLAGS);
			
			m_AIController.movementController.SetPath(path);
			
		}
		
		/// <summary>
		/// Fisher–Yates shuffle: each slot t swaps with a random slot from t to the end.
		/// Random.Range's integer maximum is exclusive, so with 6 entries slot 0 draws from 0 to 5.
		/// </summary>
		void Shuffle(ref AxialCoords[] in_Corrds)
		{
			for (int t = 0; t < in_Corrds.Length; t++ )
			{
				AxialCoords tmp = in_Corrds[t];
				int r = Random.Range(t, in_Corrds.Length);
				in_Corrds[t] = in_Corrds[r];
				in_Corrds[r] = tmp;
			}
		}
		
		/// <summary>
		/// Every arrival immediately plans the next random step.
		/// </summary>
		void HandleArrivedAtTarget()
		{
			RefreshPath();
		}
	}
}
