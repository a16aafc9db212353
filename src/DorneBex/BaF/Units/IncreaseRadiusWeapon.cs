/*
 * Enlarges the proximity collider of towers near this support weapon by a factor read from its
 * attributes. Initialise reads the factor and subscribes to building registration.
 * InitRadiusIncrease runs the first sphere query, scaling and recording each tower it finds. Each
 * later registration waits for the end of the frame and calls UpdateTowerInRange, which handles
 * only towers not yet recorded. A particle burst marks towers whose isRadiusIncreased was not set.
 * OnDisable stops coroutines, passes factor 1 to every recorded tower, clears the list and
 * unsubscribes, so a later Initialise and InitRadiusIncrease start fresh.
 */
using DorneBex.BaF.Config;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class IncreaseRadiusWeapon : SupportWeapon
    {
        #region Attributes
        [SerializeField]
        private LayerMask m_Mask;

        /// <summary>
        /// Makes InitRadiusIncrease run once per enable, and keeps UpdateTowerInRange from running
        /// before the list exists.
        /// </summary>
        private bool m_WasInit;
        private List<Tower> m_TowerList;
        /// <summary>
        /// m_WeaponIncreaseFactor holds the attribute value and m_IncreaseFactor is what towers
        /// receive; Initialise sets both to the same number.
        /// </summary>
        private float m_WeaponIncreaseFactor = 1.0f;
        private float m_IncreaseFactor = 1.0f;
        #endregion

        #region Unity callbacks
        void OnDisable()
        {
            StopAllCoroutines();

            if (m_TowerList != null)
            {
                RemoveIncreaseOnTower();
                m_TowerList.Clear();
            }
            m_WasInit = false;
            // Pairs with the subscription made in Initialise.
            UnitManager.OnBuildingRegistered -= OnBuildingBuild;
        }

        void RemoveIncreaseOnTower()
        {
            for (int l_Index = 0; l_Index < m_TowerList.Count; l_Index++)
            {
                // A tower destroyed since it was recorded compares equal to null under Unity's
                // object equality and is skipped.
                if(m_TowerList[l_Index] != null)
                {
                    m_TowerList[l_Index].UpdateProximityCollider(1.0f);
                }
            }

        }
        #endregion

        #region Protected methods
        #endregion

        #region Public methods
        public void InitRadiusIncrease()
        {
            if (m_WasInit == true)
            {
                return;
            }
            m_TowerList = new List<Tower>();
            m_WasInit = true;
            // Searches within the weapon's radius on the masked layers only; towers of type
            // WatchTower_Upgrade2 are skipped below.
            Collider[] l_ColliderArray = Physics.OverlapSphere(this.transform.position, radius, m_Mask.value);

            for (int l_Index = 0; l_Index < l_ColliderArray.Length; l_Index++)
            {
                Tower tower = l_ColliderArray[l_Index].GetComponent<Tower>();
                if (tower == null || tower.unitType == UnitManager.UnitType.WatchTower_Upgrade2) continue;
                // The burst is shown only for a factor above 1, and only for towers whose
                // isRadiusIncreased is not yet set.
                if(m_IncreaseFactor > 1.0f)
                {
					if (!tower.isRadiusIncreased) {
						StartCoroutine(ShowIncrease(tower.transform.position));
					}
                }
                tower.UpdateProximityCollider(m_IncreaseFactor);
                m_TowerList.Add(tower);
            }
        }

        public void UpdateTowerInRange()
        {
            if(m_WasInit == false)
            {
                return;
            }
            Collider[] l_ColliderArray = Physics.OverlapSphere(this.transform.position, radius, m_Mask.value);

            for (int l_Index = 0; l_Index < l_ColliderArray.Length; l_Index++)
            {
                Tower tower = l_ColliderArray[l_Index].GetComponent<Tower>();

                // The Contains check keeps an already recorded tower from being scaled again or
                // added twice.
                if (tower == null || tower.unitType == UnitManager.UnitType.WatchTower_Upgrade2 || m_TowerList.Contains(tower)) continue;
                if (m_IncreaseFactor > 1.0f)
                {
					if (!tower.isRadiusIncreased) {
						StartCoroutine(ShowIncrease(tower.transform.position));
					}
                }
                tower.UpdateProximityCollider(m_IncreaseFactor);
                m_TowerList.Add(tower);
            }
        }

        /// <summary>
        /// Shows the range of influence of each tower in range and applies the factor, then hides
        /// the ranges again after half a second.
        /// </summary>
        IEnumerator UpdateTowerRoutine()
        {
            Collider[] l_ColliderArray = Physics.OverlapSphere(this.transform.position, radius, m_Mask.value);

            bool m_WasVisible = false;
            for (int l_Index = 0; l_Index < l_ColliderArray.Length; l_Index++)
            {
                Tower tower = l_ColliderArray[l_Index].GetComponent<Tower>();
                if (tower == null || tower.unitType == UnitManager.UnitType.WatchTower_Upgrade2) continue;

                m_WasVisible = tower.rangeOfInfluenceVisController.isVisible();

                tower.rangeOfInfluenceVisController.SetVisibleForIncrease(true);
                tower.UpdateProximityCollider(m_IncreaseFactor);
            }
            yield return new WaitForSeconds(0.5f);
            for (int l_Index = 0; l_Index < l_ColliderArray.Length; l_Index++)
            {
                if (l_Index > 0)
                {
                    l_ColliderArray[l_Index].GetComponent<Tower>().rangeOfInfluenceVisController.SetVisible(false);
                }
            }

            l_ColliderArray[l_ColliderArray.Length - 1].GetComponent<Tower>().rangeOfInfluenceVisController.SetVisible(false);
        }

        /// <summary>
        /// Defers the query to the end of the frame in which the building registered, so it runs
        /// after that frame's updates.
        /// </summary>
        IEnumerator UpdateTowerInRangeRoutine()
        {
            yield return new WaitForEndOfFrame();
            UpdateTowerInRange();
        }

        IEnumerator ShowIncrease(Vector3 in_Position)
        {
            // The two end-of-frame waits delay the burst; it is emitted 0.05 units above the
            // tower's position.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            GlobalParticleSystemManager.GetSystem(GlobalParticleSystem.GlobalParticleType.RadiusIncrease).Emit(
            in_Position + new Vector3(0.0f, 0.05f, 0.0f) , 1, true);
        }

        public override void Initialise(FriendlyUnitData in_UnitData, Vector3 in_Direction, Unit in_Target = null)
        {
            base.Initialise(in_UnitData, in_Direction, in_Target);
            // The attribute's result is used without a null check, so this weapon must define
            // RadiusIncreaseFactor.
            m_WeaponIncreaseFactor = m_WeaponAttributeContainer.GetCustomAttribute(CustomAttribute.AttributeType.RadiusIncreaseFactor).floatValue;
            m_IncreaseFactor = m_WeaponIncreaseFactor;

            // Removing before adding keeps a single subscription when Initialise runs more than
            // once.
            UnitManager.OnBuildingRegistered -= OnBuildingBuild;
            UnitManager.OnBuildingRegistered += OnBuildingBuild;

            m_Collider = GetComponentInChildren<SphereCollider>();
        }

        void OnBuildingBuild(Building in_Unit)
        {
            // Exceptions go to ExceptionHandler instead of escaping into the code that raises
            // OnBuildingRegistered.
            try
            {
                StartCoroutine(UpdateTowerInRangeRoutine());
            }
            catch (Exception _e)
            {
                ExceptionHandler.HandleException(_e);
            }
        }
        #endregion

        #region Private methods
        #endregion

    }
}
