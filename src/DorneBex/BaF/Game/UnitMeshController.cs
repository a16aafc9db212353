/*
 * Keeps each baked mesh in step with the live units. It shows the mesh for a unit type while at
 * least one unit of that type is registered, and hides it otherwise. Awake subscribes four
 * handlers to UnitManager's static register and deregister events for mobile units and buildings,
 * and OnDestroy removes them. Each handler forwards the unit's type to UpdateBakedMesh, which
 * recounts that type from UnitManager and toggles the matching baked mesh object found through
 * MeshBakerManager.
 */
using System;
using UnityEngine;
using DorneBex.Utils;
using DorneBex.BaF.Units;
using DorneBex.Utils.MeshBaking;

namespace DorneBex.BaF.Game
{
    /// <summary>
    /// Controls baked mesh visibility depending on the amount of existing units
    /// </summary>
    public class UnitMeshController : MonoBehaviour
    {
        /************************************************************
          			PRIVATE FUNCTIONS: LIFECYCLE
        ************************************************************/

        #region PRIVATE FUNCTIONS: LIFECYCLE

        private void Awake()
        {
            // Removing before adding keeps this instance from being subscribed twice when Awake
            // runs again, so one registration does not cause duplicate updates.
            DorneBex.BaF.Units.UnitManager.OnUnitRegistered -= OnUnitRegistered;
            DorneBex.BaF.Units.UnitManager.OnUnitRegistered += OnUnitRegistered;

            DorneBex.BaF.Units.UnitManager.OnUnitDeregistered -= OnUnitDeregistered;
            DorneBex.BaF.Units.UnitManager.OnUnitDeregistered += OnUnitDeregistered;

            DorneBex.BaF.Units.UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
            DorneBex.BaF.Units.UnitManager.OnBuildingRegistered += OnBuildingRegistered;

            DorneBex.BaF.Units.UnitManager.OnBuildingDeregistered -= OnBuildingDeregistered;
            DorneBex.BaF.Units.UnitManager.OnBuildingDeregistered += OnBuildingDeregistered;
        }


        /// <summary>
        /// The events are static, so without these removals they would keep calling handlers on
        /// this component after it is destroyed.
        /// </summary>
        void OnDestroy()
        {
            DorneBex.BaF.Units.UnitManager.OnUnitRegistered -= OnUnitRegistered;
            DorneBex.BaF.Units.UnitManager.OnUnitDeregistered -= OnUnitDeregistered;

            DorneBex.BaF.Units.UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
            DorneBex.BaF.Units.UnitManager.OnBuildingDeregistered -= OnBuildingDeregistered;
        }

        #endregion PRIVATE FUNCTIONS: LIFECYCLE

        /************************************************************
          			PRIVATE FUNCTIONS: MESH MANIPULATION
        ************************************************************/

        #region PRIVATE FUNCTIONS: MESH MANIPULATION

        private void UpdateBakedMesh(UnitManager.UnitType in_UnitType)
        {
            // The count is read from UnitManager at the moment the event fires, so the result is
            // only as current as the manager's own bookkeeping then. For example, if the last unit
            // of a type deregisters and the manager already reports 0, the mesh is hidden.
            int unitCount = UnitManager.Instance().GetRegisteredUnitCount(in_UnitType);
            // Friendly types look up their baked mesh under the Building layer and all others
            // under EnemyUnit. The lookup key pairs that layer with the enum name of the type.
            int teamLayer = UnitManager.IsFriendlyUnitType(in_UnitType) ? LayerMask.NameToLayer("Building") : LayerMask.NameToLayer("EnemyUnit");
            GameObject meshObject = MeshBakerManager.Instance.GetBakedMeshObject(teamLayer, in_UnitType.ToString());

            // A type with no baked mesh on that layer gets a null object and is skipped.
            if (meshObject != null)
            {
                var meshShouldBeEnabled = unitCount > 0;

                // SetActive is called only when the state actually changes, so further
                // registrations of an already visible type do nothing.
                if (meshObject.activeSelf != meshShouldBeEnabled)
                {
                    meshObject.SetActive(meshShouldBeEnabled);
                }
            }
        }


        #endregion PRIVATE FUNCTIONS: MESH MANIPULATION

        /************************************************************
          			PRIVATE FUNCTIONS: UNIT MANAGER DELEGATES
        ************************************************************/

        #region PRIVATE FUNCTIONS: UNIT MANAGER DELEGATES

        /// <summary>
        /// Delegate: UnitManager on unit registration
        /// </summary>
        /// <param name="in_Unit">The registered unit.</param>
        private void OnUnitRegistered(MobileUnit in_Unit)
        {
            // Exceptions go to ExceptionHandler instead of back into UnitManager's event
            // invocation, where one would stop the remaining subscribers from being called.
            try
            {
                UpdateBakedMesh(in_Unit.unitType);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }


        /// <summary>
        /// Delegate: UnitManager on unit deregistration
        /// </summary>
        /// <param name="in_Unit">The deregistered unit.</param>
        private void OnUnitDeregistered(MobileUnit in_Unit)
        {
            try
            {
                UpdateBakedMesh(in_Unit.unitType);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }


        /// <summary>
        /// Delegate: UnitManager on building registration
        /// </summary>
        /// <param name="in_Building">The registered building.</param>
        private void OnBuildingRegistered(Building in_Building)
        {
            try
            {
                UpdateBakedMesh(in_Building.unitType);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }


        /// <summary>
        /// Delegate: UnitManager on building deregistration.
        /// </summary>
        /// <param name="in_Building">The deregistered building.</param>
        private void OnBuildingDeregistered(Building in_Building)
        {
            try
            {
                UpdateBakedMesh(in_Building.unitType);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        #endregion PRIVATE FUNCTIONS: UNIT MANAGER DELEGATES
    }
}
