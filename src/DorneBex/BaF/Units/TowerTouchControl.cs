/*
 * Adapts the shared touch control to a tower: each update decides from the mount state whether
 * controls run, binds the controlled unit and its voice to the mounted worker bee, and after the
 * base action demounts that bee.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class TowerTouchControl : TouchControlBase
    {
        private Tower m_Tower = null;

        public delegate void DelegateEnemyTargetSelected(EnemyMobileUnit in_Target);
        public delegate void DelegateEnemyTargetDeselected();

        public event DelegateEnemyTargetSelected OnEnemyTargetSelected;
        public event DelegateEnemyTargetDeselected OnEnemyTargetDeselected;
        
        protected override void OnEnabled()
        {
            base.OnEnabled();
            m_Tower = GetComponent<Tower>();
            SetActivationLayer(new string[] { "Building", "WorkerBee" });
        }
        
        protected override void OnUpdated()
        {
            // Controls are off only when the tower has no bee and m_FirstTouch is set; then unit
            // and voice are cleared and the base update is skipped.
            m_ControlsEnabled = !(!m_Tower.isMounted && m_FirstTouch);
            
            if (m_ControlsEnabled)
            {
                if (m_Unit == null)
                {
                    m_Unit = m_Tower.workerBee;
                }
                if (m_Unit != null && m_Voice == null)
                {
                    m_Voice = m_Unit.GetComponent<WorkerBeeVoice>();
                }
            }
            else
            {
                m_Unit = null;
                m_Voice = null;
                return;
            }

            base.OnUpdated();
        }

        protected override void StartTargeting()
        {
            base.StartTargeting();
        }

        protected override void EndTargeting()
        {
            base.EndTargeting();
        }

        protected override void UpdateTargeting()
        {
            base.UpdateTargeting();
        }

        /// <summary>
        /// Demounting follows the base logic for every target type; the tower's own coords are
        /// passed as the spawn cell.
        /// </summary>
        protected override void CustomExecutionLogic(TargetType in_TargetType)
        {
            // Base implementation determines the current state of play and performs the proper action
            base.CustomExecutionLogic(in_TargetType);
            
            // Otherwise, demount the WorkerBee
            m_Tower.DemountWorkerBee(m_Tower.coords);
        }
    }
}
