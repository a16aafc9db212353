/*
 * Waits until a given hex tile is shown near the centre of the game camera's view. The tile's
 * world position and the camera are looked up once on enter. Each update then measures the tile's
 * distance from the screen centre in viewport space.
 */
using UnityEngine;
using DorneBex.BaF.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;


namespace DorneBex.BaF.ScriptSequence {
    public class WaitUntilHextileInViewState : BaseState {

        [SerializeField]
        AxialCoords m_AxialCoords;
        [SerializeField]
        float m_DistanceToCenter;
        Vector3 m_WorldPosition;
        Camera m_Camera;
	    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		    base.OnStateEnter (animator, stateInfo, layerIndex);
            // The position is cached on enter, so the axial coordinates are not re-read while the
            // state is active.
            m_WorldPosition = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(m_AxialCoords);
            m_Camera = GameCam.Instance().GetComponent<Camera>();
	    }
	
	    public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		    base.OnStateUpdate (animator, stateInfo, layerIndex);
            // Viewport coordinates run from 0 to 1 across the screen. Dropping z and subtracting
            // 0.5 gives the offset from the centre. With m_DistanceToCenter 0.1, a tile at
            // viewport (0.6, 0.5) is exactly 0.1 away and passes, while one at (0.6, 0.6) is about
            // 0.14 away and does not.
            Vector3 point = m_Camera.WorldToViewportPoint(m_WorldPosition);
            point.z = 0.0f;
            point -= new Vector3(0.5f, 0.5f, 0.0f);
            if(point.magnitude <= m_DistanceToCenter)
                NextState();
	    }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
        }
    }
}
