/*
 * Shows status icons above one tower (no bee, no nectar, low-nectar warning and boost) on two
 * roots either side of it. Initialise binds the tower, sets the bee icon from its mount state,
 * positions the roots and subscribes to static tower, nectar and boost events, which OnDisable
 * removes. Because these events are shared by all towers, tower handlers act only when the event's
 * tower is the bound one. The warning shows only while neither the no-bee nor the no-nectar icon
 * is on, and boost only while the no-bee icon is off.
 */
using DorneBex.BaF.Game;
using DorneBex.Utils;
using DorneBex.BaF.Units;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class StatusIconController : MonoBehaviour
    {
        #region Members
        [SerializeField]
        Transform            m_LeftIconRoot;
        [SerializeField]
        Transform            m_RightIconRoot;
        [SerializeField]
        SpriteRenderer       m_NoBeeIcon;
        [SerializeField]
        SpriteRenderer       m_NoNectarIcon;
        [SerializeField]
        SpriteRenderer       m_LowNectarWarningIcon;
        [SerializeField]
        SpriteRenderer       m_BoostIcon;

        /// <summary>
        /// The tower whose events this controller follows; set by Initialise.
        /// </summary>
        Tower                m_ParentTower;
        float                m_IconYPosition = 1.0f;
        /// <summary>
        /// Horizontal gap between the two icon roots; each sits half of it from the centre.
        /// </summary>
        float                m_IconDistance = 0.6f;
        #endregion Members

        #region MonoBehaviour Methods
        /// <summary>
        /// The no-nectar icon starts hidden each time the controller is enabled;
        /// HandleTowerDeactivated turns it on.
        /// </summary>
        void OnEnable()
        {
            if(m_NoNectarIcon != null)
            {
                m_NoNectarIcon.enabled = false;
            }
        }

        void Update()
        {
        }

        void OnDisable()
        {
            NectarShortage.OnLowNectarWarningStarted  -= HandleLowNectarWarningStarted;
            NectarShortage.OnLowNectarWarningEnded    -= HandleLowNectarWarningEnded;
            Tower.OnTowerMounted    -= HandleTowerMounted;
            Tower.OnTowerDemounted  -= HandleTowerDemounted;
            Tower.OnTowerActivated  -= HandleTowerActivated;
            Tower.OnTowerDeactivated-= HandleTowerDeactivated;
            Level.OnBoostStarted    -= HandleBoostStarted;
            Level.OnBoostEnded      -= HandleBoostEnded;
        }
        #endregion MonoBehaviour Methods

        #region Reentrant Methods
        /// <summary>
        /// Safe to call more than once: each event is removed before being added, so repeated calls
        /// leave a single subscription per handler.
        /// </summary>
        public void Initialise(Tower in_ParentTower, float in_YPosition, float in_Distance)
        {
            m_ParentTower = in_ParentTower;

            // The icon state is set from the tower's current mount state, since an earlier mount
            // event would not have reached this controller.
            if(m_ParentTower.isMounted)
            {
                HandleTowerMounted(m_ParentTower);
            }
            else
            {
                HandleTowerDemounted(m_ParentTower);
            }

            m_IconYPosition = in_YPosition;
            m_IconDistance = in_Distance;
            UpdateIconPositions();

            NectarShortage.OnLowNectarWarningStarted  -= HandleLowNectarWarningStarted;
            NectarShortage.OnLowNectarWarningStarted  += HandleLowNectarWarningStarted;
            NectarShortage.OnLowNectarWarningEnded    -= HandleLowNectarWarningEnded;
            NectarShortage.OnLowNectarWarningEnded    += HandleLowNectarWarningEnded;
            Tower.OnTowerMounted    -= HandleTowerMounted;
            Tower.OnTowerMounted    += HandleTowerMounted;
            Tower.OnTowerDemounted  -= HandleTowerDemounted;
            Tower.OnTowerDemounted  += HandleTowerDemounted;
            Tower.OnTowerActivated  -= HandleTowerActivated;
            Tower.OnTowerActivated  += HandleTowerActivated;
            Tower.OnTowerDeactivated-= HandleTowerDeactivated;
            Tower.OnTowerDeactivated+= HandleTowerDeactivated;
            Level.OnBoostStarted    -= HandleBoostStarted;
            Level.OnBoostStarted    += HandleBoostStarted;
            Level.OnBoostEnded      -= HandleBoostEnded;
            Level.OnBoostEnded      += HandleBoostEnded;
        }

        /// <summary>
        /// Updates the left and right icon positions to be on opposite sides of the tower and with a certain distance away.
        /// </summary>
        void UpdateIconPositions()
        {
            // With the defaults, distance 0.6 and height 1.0 put the left root at (-0.3, 1.0, 0)
            // and the right at (0.3, 1.0, 0), local to the tower.
            m_LeftIconRoot.localPosition = new Vector3(-m_IconDistance * 0.5f, m_IconYPosition, 0f);
            m_RightIconRoot.localPosition = new Vector3(m_IconDistance * 0.5f, m_IconYPosition, 0f);
        }
        #endregion Reentrant Methods

        #region Callbacks
        /// <summary>
        /// The nectar warning is not tied to a tower, so every controller receives it; each decides
        /// from its own icons whether to show it.
        /// </summary>
        void HandleLowNectarWarningStarted()
        {
            // Every handler catches and reports its own exceptions, so a failure here does not
            // reach the code raising the event.
            try
            {
                if (!m_NoBeeIcon.enabled && !m_NoNectarIcon.enabled)
                {
                    m_LowNectarWarningIcon.enabled = true;
                }
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        void HandleLowNectarWarningEnded()
        {
            try
            {
                m_LowNectarWarningIcon.enabled = false;
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        void HandleTowerMounted(Tower in_Tower)
        {
            try
            {
                if(in_Tower == m_ParentTower)
                {
                    m_NoBeeIcon.enabled = false;

                    // A tower mounted while a boost is already running shows the boost icon at
                    // once.
                    if(Level.Instance().IsBoosted())
                    {
                        HandleBoostStarted();
                    }
                }
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        /// <summary>
        /// Losing its bee hides the boost and warning icons, which the precedence rules do not
        /// allow beside the no-bee icon.
        /// </summary>
        void HandleTowerDemounted(Tower in_Tower)
        {
            try
            {
                if(in_Tower == m_ParentTower)
                {
                    m_NoBeeIcon.enabled = true;
                    m_BoostIcon.enabled = false;
                    m_LowNectarWarningIcon.enabled = false;
                }
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        void HandleTowerActivated(Tower in_Tower)
        {
            try
            {
                if(in_Tower == m_ParentTower)
                {
                    m_NoNectarIcon.enabled = false;
                }
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        /// <summary>
        /// A deactivated tower shows no-nectar and drops the low-nectar warning, which is only
        /// allowed while the no-nectar icon is off.
        /// </summary>
        void HandleTowerDeactivated(Tower in_Tower)
        {
            try
            {
                if(in_Tower == m_ParentTower)
                {
                    m_NoNectarIcon.enabled = true;
                    m_LowNectarWarningIcon.enabled = false;
                }
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        void HandleBoostStarted()
        {
            try
            {
                // Towers without a bee never show the boost icon.
                if(!m_NoBeeIcon.enabled)
                {
                    m_BoostIcon.enabled = true;
                }
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        void HandleBoostEnded()
        {
            try
            {
                m_BoostIcon.enabled = false;
            }
            catch (System.Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
        }
        #endregion Callbacks
    }
}
