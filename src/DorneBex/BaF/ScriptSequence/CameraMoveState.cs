/*
 * Sequence step that points the game camera at one target and advances once the camera's automatic
 * movement finishes. The target is chosen in priority order: the plane's hex, a unit of the
 * configured type, a named GameObject, and otherwise the configured hex unless wasp focus is set.
 * With wasp focus or unit following, the step requests advancing on its first update and then
 * moves the camera to the target on each update it still receives.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.ScriptSequence
{
    public class CameraMoveState : BaseState 
    {
        [SerializeField]
        private UnitManager.UnitType m_UnitType;

        [SerializeField]
        private AxialCoords m_AxialCoords;

        [SerializeField]
        private bool m_MoveToPlane;

        [SerializeField]
        private bool m_FocusBlackNinjaWasp;

        [SerializeField]
        private bool m_FollowUnit;

        [SerializeField]
        private string m_GameobjectName;
        
        [SerializeField]
        private bool m_Zoom;

        [SerializeField]
        private float m_ZoomDistance;

        [SerializeField] private bool m_UseBoundingBoxToCenter = true;

        private Unit m_Unit;

        private BlackNinjaWasp m_Wasp;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The base entry runs first so that its reset of the completion flag does not undo an
            // immediate NextState below.
            base.OnStateEnter(animator, stateInfo, layerIndex);

            if (m_MoveToPlane)
            {
                // Overwrites the serialized coords on this instance with the plane position, so
                // they stay replaced on later entries.
                m_AxialCoords = PlaneController.GetPlaneCoords();
                GameCam.Instance().MoveTo(Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(m_AxialCoords), false, m_Zoom, m_ZoomDistance);
            }
            else if (m_UnitType != UnitManager.UnitType.None)
            {
                m_Unit = UnitManager.Instance().GetUnitOfType(m_UnitType);
                if(m_Unit != null)
                {
                    GameCam.Instance().MoveTo(m_Unit.transform.position, false, m_Zoom, m_ZoomDistance);
                }
                else
                {
                    // No unit of the type exists, so the step ends at once and does not subscribe
                    // to the camera callback.
                    NextState();
                    return;
                }
            }
            else if (m_GameobjectName != null && m_GameobjectName != string.Empty)
            {
                GameObject go = GameObject.Find(m_GameobjectName);
                if (go != null)
                {
                    GameCam.Instance().MoveTo(go.transform.position, false, m_Zoom, m_ZoomDistance);
                }
                else
                {
                    // An unmatched name ends the step at once, again without waiting for the
                    // camera.
                    NextState();
                    return;
                }
            }
            else if (!m_FocusBlackNinjaWasp)
            {
                GameCam.Instance().MoveTo(Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(m_AxialCoords), false, m_Zoom, m_ZoomDistance);
            }

            // Remove-then-add keeps one subscription; OnAutoMovementFinished removes it again
            // after its first call.
            GameCam.Instance().OnAutoMovementFinished -= OnAutoMovementFinished;
            GameCam.Instance().OnAutoMovementFinished += OnAutoMovementFinished;
        
        }


        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);

            if (m_FocusBlackNinjaWasp)
            {
                // Calls here after the first are no-ops, because the base completion flag blocks
                // further reports.
                NextState();

                // The wasp is searched for only until it is found, and tracking pauses while it is
                // missing or inactive.
                if (m_Wasp == null)
                    m_Wasp = FindObjectOfType<BlackNinjaWasp>();

                if(m_Wasp == null || !m_Wasp.isActiveAndEnabled)
                    return;

                GameCam.Instance().MoveTo(m_Wasp.transform.position, false, m_Zoom, m_ZoomDistance);
            }
            if (m_FollowUnit)
            {
                NextState();

                if (m_Unit == null)
                    m_Unit = UnitManager.Instance().GetUnitOfType(m_UnitType);

                if (m_Unit != null)
                {
                    if (m_UseBoundingBoxToCenter)
                    {
                        // Centres on the bounds of the first Renderer on the unit or its children,
                        // which can differ from the transform's pivot.
                        GameCam.Instance().FocusWorldPoint(m_Unit.GetComponentInChildren<Renderer>().bounds.center, false, m_Zoom, m_ZoomDistance);
                    }
                    else
                    {
                        GameCam.Instance().MoveTo(m_Unit.transform.position, false, m_Zoom, m_ZoomDistance);
                    }
                }
            }
           
        }


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            GameCam.Instance().OnAutoMovementFinished -= OnAutoMovementFinished;

            base.OnStateExit(animator, stateInfo, layerIndex);
        }


        public void OnAutoMovementFinished()
        {
            GameCam.Instance().OnAutoMovementFinished -= OnAutoMovementFinished;

            NextState();
        }
    }
}
