/*
 * Watches the nectar amount reported by Level.OnResourcesUpdated and drives two states. The first
 * is a low-nectar warning below m_WarningThreshold, with a repeating sound and started/ended
 * events. The second is starvation at exactly zero, which switches towers off one at a time from
 * the one farthest from the hive inward, then back on from the nearest outward when nectar
 * returns. Building register and deregister events set a flag that these staggered coroutines
 * check, so they can restart on a freshly sorted list. Towers placed later take the current
 * starvation state at once.
 */
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace DorneBex.BaF.Game
{
    public class NectarShortage : MonoBehaviour
    {
        /// <summary>
        /// Filled by Instance through FindObjectOfType on first use; if the scene has no such
        /// component it stays null and every later call searches again.
        /// </summary>
        static NectarShortage g_Instance = null;

        /// <summary>
        /// Seconds to wait after switching off each tower during a starvation pass.
        /// </summary>
        [SerializeField]
        float m_TowerDeactivationDelay = 1f;
        /// <summary>
        /// Seconds to wait after switching on each tower once nectar returns.
        /// </summary>
        [SerializeField]
        float m_TowerActivationDelay = 1.5f;
        /// <summary>
        /// Seconds between repeats of the low-nectar warning sound.
        /// </summary>
        [SerializeField]
        float m_WarningSoundInterval = 1f;
        /// <summary>
        /// Nectar strictly below this starts the warning: with the default of 5, an amount of 4.9
        /// warns and 5 does not.
        /// </summary>
        [SerializeField]
        float m_WarningThreshold = 5f;

        /// <summary>
        /// Set when nectar reaches exactly 0; cleared on the next nectar update with any other
        /// amount.
        /// </summary>
        bool m_CurrentlyStarving = false;
        bool m_WarningSoundActive = false;
        /// <summary>
        /// Set by the register and deregister handlers and cleared at the start of each tower
        /// coroutine; a running pass polls it after each tower.
        /// </summary>
        bool m_BuildingListChanged = false;
        bool m_LowNectarWarningEnabled = false;

        // Public properties
        public bool lowNectar { get { return m_LowNectarWarningEnabled; } }
        public bool noNectar { get { return m_CurrentlyStarving; } }

        // Delegates
        public delegate void DelegateStarvationStarted();
        public delegate void DelegateStarvationEnded();
        public delegate void DelegateLowNectarWarningStarted();
        public delegate void DelegateLowNectarWarningEnded();

        public static event DelegateLowNectarWarningStarted OnLowNectarWarningStarted;
        public static event DelegateLowNectarWarningEnded OnLowNectarWarningEnded;
        public static event DelegateStarvationStarted OnStarvationStarted;
        public static event DelegateStarvationEnded OnStarvationEnded;

        /// <summary>
        /// Sorts ascending by hex distance from each building to the hive, calling BeeHive.Instance
        /// for every comparison. Equal distances compare as 0, and List.Sort is not stable, so
        /// towers at the same distance come out in no fixed order.
        /// </summary>
        private class HexDistanceComparer : IComparer<Building>
        {
            public int Compare(Building a, Building b)
            {
                float distA = HexGridUtils.CalculateDistance(a.coords, BeeHive.Instance().coords);
                float distB = HexGridUtils.CalculateDistance(b.coords, BeeHive.Instance().coords);

                if(distA < distB)
                    return -1;
                else if (distA > distB)
                    return 1;
                return 0;
            }
        }

        public static NectarShortage Instance()
        {
            if (g_Instance == null)
            {
                g_Instance = FindObjectOfType<NectarShortage>();
            }
            return g_Instance;
        }

        /// <summary>
        /// Removing before adding keeps a second OnEnable from subscribing each handler twice.
        /// </summary>
        void OnEnable()
        {
            Level.OnResourcesUpdated -= OnResourcesUpdated;
            Level.OnResourcesUpdated += OnResourcesUpdated;

            UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
            UnitManager.OnBuildingDeregistered -= OnBuildingDeregistered;

            UnitManager.OnBuildingRegistered += OnBuildingRegistered;
            UnitManager.OnBuildingDeregistered += OnBuildingDeregistered;
        } //End method

        private void OnDisable()
        {
            Level.OnResourcesUpdated -= OnResourcesUpdated;

            UnitManager.OnBuildingDeregistered -= OnBuildingDeregistered;
            UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
        }

        /// <summary>
        /// Walks the sorted list from the end, so the farthest towers lose nectar first and those
        /// nearest the hive keep it longest. The delay runs only after a tower is actually switched
        /// off; non-towers and towers already off are passed over with no wait.
        /// </summary>
        IEnumerator DeactivateTowers()
        {
            m_BuildingListChanged = false;

            List<Building> towers;
            UnitManager.Instance().GetRegisteredBuildings(out towers);

            // Sort towers by distance to beehive
            towers.Sort(new HexDistanceComparer());

            for (int i = towers.Count - 1; i >= 0; i--)
            {
                Tower tower = towers[i] as Tower;
                if (tower != null && tower.hasEnoughNectar)
                {
                    tower.hasEnoughNectar = false;

                    yield return new WaitForSeconds(m_TowerDeactivationDelay);
                }

                // Stop this coroutine and start a new one if new building was placed
                if (m_BuildingListChanged == true)
                {
                    // The new coroutine re-reads and re-sorts the building list and clears the
                    // flag, and this one stops. Towers already switched off stay off and are
                    // passed over without delay.
                    StartCoroutine(DeactivateTowers());
                    break;
                }
            }

            yield return null;
        }

        /// <summary>
        /// Mirror of DeactivateTowers: walks from the front of the list, so the towers nearest the
        /// hive get nectar back first.
        /// </summary>
        IEnumerator ActivateTowers()
        {
            m_BuildingListChanged = false;

            List<Building> towers;
            UnitManager.Instance().GetRegisteredBuildings(out towers);

            // Sort towers by distance to beehive
            towers.Sort(new HexDistanceComparer());

            for (int i = 0; i < towers.Count; i++)
            {
                Tower tower = towers[i] as Tower;
                if (tower != null && !tower.hasEnoughNectar)
                {
                    tower.hasEnoughNectar = true;
                    yield return new WaitForSeconds(m_TowerActivationDelay);
                }

                // Stop this coroutine and start a new one if new building was placed
                if (m_BuildingListChanged == true)
                {
                    StartCoroutine(ActivateTowers());
                    break;
                }
            }

            yield return null;
        }

        /// <summary>
        /// The flag is read only after each wait, so clearing it stops the sound within one
        /// interval rather than at once.
        /// </summary>
        IEnumerator PlayWarningSound()
        {
            while(m_WarningSoundActive)
            {
                AudioManager.PlaySound(SoundType.UI_LowNectarWarning);
                yield return new WaitForSeconds(m_WarningSoundInterval);
            }
        }

        void OnBuildingRegistered(Building in_Building)
        {
            try
            {
                // New towers get the current state directly instead of waiting for a staggered
                // pass, so a tower placed during starvation starts without nectar.
                if (in_Building is Tower)
                    (in_Building as Tower).hasEnoughNectar = !m_CurrentlyStarving;

                m_BuildingListChanged = true;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        void OnBuildingDeregistered(Building in_Building)
        {
            try
            {
                // Deregistration only raises the flag; a running pass then restarts without the
                // removed building.
                m_BuildingListChanged = true;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        void OnResourcesUpdated(FieldResource.ResourceType in_ResourceType, float in_NewAmount)
        {
            try
            {
                // Updates for every other resource type are ignored.
                if (in_ResourceType == FieldResource.ResourceType.Nectar)
                {
                    if (in_NewAmount < m_WarningThreshold)
                    {
                        if (!m_WarningSoundActive)
                        {
                            m_WarningSoundActive = true;
                            StartCoroutine(PlayWarningSound());
                        }

                        if (!m_LowNectarWarningEnabled)
                        {
                            m_LowNectarWarningEnabled = true;
                            if (OnLowNectarWarningStarted != null)
                                OnLowNectarWarningStarted();
                        }
                    }
                    else
                    {
                        // Clearing this lets the PlayWarningSound loop end at its next check.
                        m_WarningSoundActive = false;
                        if (m_LowNectarWarningEnabled)
                        {
                            m_LowNectarWarningEnabled = false;
                            if (OnLowNectarWarningEnded != null)
                                OnLowNectarWarningEnded();
                        }
                    }

                    // Starvation needs the float to be exactly 0. An amount of 0.01 does not count
                    // as starving, but it is still below the threshold, so the warning stays on.
                    if (in_NewAmount == 0)
                    {
                        if (!m_CurrentlyStarving)
                        {
                            m_CurrentlyStarving = true;
                            // StopAllCoroutines also kills the warning-sound loop, so it is
                            // started again if the warning is still active. Example: nectar goes
                            // from 3 to 0, so the warning is already on, the sound restarts, the
                            // deactivation pass starts and OnStarvationStarted fires.
                            StopAllCoroutines();
                            if (m_WarningSoundActive)
                                StartCoroutine(PlayWarningSound());
                            StartCoroutine(DeactivateTowers());
                            if (OnStarvationStarted != null)
                                OnStarvationStarted();
                        }
                    }
                    else
                    {
                        if (m_CurrentlyStarving)
                        {
                            m_CurrentlyStarving = false;
                            // Stops any deactivation pass still running. Example: nectar goes from
                            // 0 to 2, so the sound restarts because 2 < 5, the towers are switched
                            // back on nearest first and OnStarvationEnded fires.
                            StopAllCoroutines();
                            if (m_WarningSoundActive)
                                StartCoroutine(PlayWarningSound());
                            StartCoroutine(ActivateTowers());
                            if(OnStarvationEnded != null)
                                OnStarvationEnded();
                        }
                    }
                }
            }
            catch(Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    } //End class
} //End namespace
