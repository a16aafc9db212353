/*
 * Moth state that paths toward the bee hive using moth block flags. It re-plans whenever
 * UnitManager registers or deregisters a building. Each re-plan goes through a coroutine that
 * waits for the end of the frame before querying the path finder; if no path exists, OnNoPathFound
 * is raised instead. Subscriptions are made in both OnEnable and OnEnter, each removing before
 * adding, so the handler is never registered twice.
 */
using UnityEngine;
using System.Collections;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;
using System.Collections.Generic;
using DorneBex.Utils.PathFinding;

namespace DorneBex.BaF.Units
{
    public class MothState : UnitAIFSMState
    {
        public delegate void DelegateOnNoPathFound();
        public event DelegateOnNoPathFound OnNoPathFound;

        AxialCoords m_HiveCoords;
        
        public MothState()
            : base()
        {
        }

        /// <summary>
        /// Unity calls this when the component is enabled, so path following starts even without an
        /// FSM entry.
        /// </summary>
        void OnEnable()
        {
			UnitManager.OnBuildingRegistered -= HandleBuildingChange;
            UnitManager.OnBuildingDeregistered -= HandleBuildingChange;
			UnitManager.OnBuildingRegistered += HandleBuildingChange;
            UnitManager.OnBuildingDeregistered += HandleBuildingChange;
			// Hive coords are cached here and in OnEnter; later re-plans use the cached value.
			m_HiveCoords = BeeHive.Instance().coords;
            StartCoroutine(RefreshPathRoutine());
        }

        void OnDisable()
        {
			UnitManager.OnBuildingRegistered -= HandleBuildingChange;
            UnitManager.OnBuildingDeregistered -= HandleBuildingChange;
            StopAllCoroutines();
        }

        public override void OnEnter()
        {
            base.OnEnter();
			m_HiveCoords = BeeHive.Instance().coords;
            // Unity cannot start coroutines on an inactive GameObject, so the refresh is only
            // scheduled while it is active.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(RefreshPathRoutine());
            }
			
			UnitManager.OnBuildingRegistered -= HandleBuildingChange;
            UnitManager.OnBuildingDeregistered -= HandleBuildingChange;
			UnitManager.OnBuildingRegistered += HandleBuildingChange;
            UnitManager.OnBuildingDeregistered += HandleBuildingChange;
        }
        
        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnExit()
        {
            base.OnExit();
			UnitManager.OnBuildingRegistered -= HandleBuildingChange;
            UnitManager.OnBuildingDeregistered -= HandleBuildingChange;
        }

        IEnumerator RefreshPathRoutine()
        {
            // The path query is deferred to the end of the current frame, after the building
            // changes made earlier in that frame.
            yield return new WaitForEndOfFrame();
            RefreshPath();
        }

        void RefreshPath()
        {
            List<Tile> path = Level.Instance().GetHexGrid().GetPathFinder().GetPath(m_AIController.unit.coords, m_HiveCoords, DorneBex.BaF.Hex.BlockFlags.MOTH_BLOCKFLAGS);
            if (path != null)
            {
                // The new path is passed straight to the movement controller.
                m_AIController.movementController.SetPath(path);
            }
            else if (OnNoPathFound != null)
            {
                OnNoPathFound();
            }
        }
        
        void HandleBuildingChange(Building in_Building)
        {
			// Unity's overloaded equality makes a destroyed component compare equal to null, so a
			// static building event arriving after destruction starts no coroutine.
			if(this != null)
			{
            	StartCoroutine(RefreshPathRoutine());
			}
        }
    }
}
