/*
 * Hex-menu entry that removes the mounted worker bee from the tower the menu was opened on. The
 * tower is fetched once in Initialise. OnUpdate switches the button active or inactive as the
 * mount state changes, and Execute passes default coordinates and true to the tower's
 * DemountWorkerBee.
 */
using UnityEngine;
using System;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.BaF.Game;
using DorneBex.Utils;


namespace DorneBex.BaF.UI {
    public class DemountWorkerButton : HexMenuButton {
        private Tower m_Tower = null;
        
        public override bool Initialise() {
            // Gives null when the context object has no Tower component, which keeps
            // RequirementsMet false and makes Execute do nothing beyond the base call.
            m_Tower = parentMenu.contextObject.GetComponent<Tower>();
            return base.Initialise();
        }
        
        protected override void OnUpdate() {
            try {
                base.OnUpdate();
                
                // The overlay's enabled flag stands for the current state, so SetActive is called
                // only when the requirement result changes, not every frame.
                if (m_InactiveOverlay.enabled && RequirementsMet()) {
                    SetActive(true);
                }
                
                if (!m_InactiveOverlay.enabled && !RequirementsMet()) {
                    SetActive(false);
                }
            }
            catch (Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }
        
        public override void Execute() {
            base.Execute();
            if (m_Tower != null) {
                m_Tower.DemountWorkerBee(new AxialCoords(), true);
            }
        }
        
        public override bool RequirementsMet() {
            return m_Tower != null && m_Tower.isMounted;
        }
    }
}
