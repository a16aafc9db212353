/*
 * Shows a worker bee's health as a row of child icons, of which at most one is active: the one
 * matching the current whole health points. The position is refreshed through the base class every
 * LateUpdate. The controller subscribes to the unit's health-change event, and each change
 * refreshes the icons and fires the HealthLost animator trigger. Subscriptions are removed on
 * disable and before switching to another unit.
 */
using DorneBex.BaF.Units;
using DorneBex.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class WorkerBeeHealthBarController : HealthBarController
    {
        #region Private Fields
        private List<GameObject> m_HealthPointIcons = new List<GameObject>();
        #endregion

        #region Functions

        #region Framework
        private void LateUpdate()
        {
            UpdatePosition();
        }

        void OnEnable()
        {
            if (m_TargetUnit != null)
            {
                m_TargetUnit.unitData.OnHealthPointsChanged -= OnHealthPointsChanged;
                // Removing the handler before adding it keeps re-enabling from doubling the
                // subscription.
                m_TargetUnit.unitData.OnHealthPointsChanged += OnHealthPointsChanged;
                UpdateIcons((int)m_TargetUnit.unitData.healthPoints);
            }
            else
            {
                // Without a target, the third icon is shown by default.
                UpdateIcons(3);
            }
        }

        void OnDisable()
        {
            if (m_TargetUnit != null)
            {
                m_TargetUnit.unitData.OnHealthPointsChanged -= OnHealthPointsChanged;
            }
        }
        #endregion

        #region Public
        public override void Initialise(Unit in_Unit)
        {
            // Unsubscribes from the current unit before the base class takes over the new one.
            if (m_TargetUnit != null)
            {
                m_TargetUnit.unitData.OnHealthPointsChanged -= OnHealthPointsChanged;
            }
            base.Initialise(in_Unit);

            for (int i = 0; i < transform.childCount; i++)
            {
                // Every child must be named HealthPointIcon1 to HealthPointIconN, in order; icon n
                // is stored at index n-1.
                GameObject o = transform.FindChild("HealthPointIcon" + (i + 1).ToString()).gameObject;
                m_HealthPointIcons.Add(o);
            }

            UpdateIcons((int)in_Unit.unitData.healthPoints);
            in_Unit.unitData.OnHealthPointsChanged += new UnitData.DelegateHealthPointsChanged(OnHealthPointsChanged);
        }

        /// <summary>
        /// Activates only the icon at index health minus 1. For example, a health of 2 shows
        /// HealthPointIcon2, while a health of 0 or a value above the icon count shows none.
        /// </summary>
        private void UpdateIcons(int in_HealthPoints)
        {
            for (int i = 0; i < m_HealthPointIcons.Count; i++)
            {
                m_HealthPointIcons[i].gameObject.SetActive(i == in_HealthPoints - 1);
            }
        }

        #endregion
        #endregion

        #region EVENTHANDLERS
        public void OnHealthPointsChanged(float in_NewValue)
        {
            try
            {
                // The cast truncates, so 2.7 is treated as 2.
                UpdateIcons((int)in_NewValue);
                // Requires an Animator on this object. The trigger fires on any change, including
                // increases, and any exception goes to the ExceptionHandler.
                GetComponent<Animator>().SetTrigger("HealthLost");
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        public void OnUnitHealed(UnitData in_UnitData)
        {
            try
            {

            }
            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        public void OnFullHealed()
        {
            try
            {

            }
            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }
        #endregion
    }
}
