/*
 * Highlights either a unit of a given type or a hex tile at given coordinates, optionally with a
 * screen-space marker that follows it. StartHighlight runs once: on entry when there is no delay,
 * otherwise on the first update after the delay has counted down. While started, the marker is
 * repositioned every update from the target's world position. On exit the highlight is deactivated
 * and the marker is returned to the object pool.
 */
using UnityEngine;
using DorneBex.BaF.Units;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class HighlightUnitState : BaseState
    {
        [SerializeField]
        UnitManager.UnitType m_UnitType;

        /// <summary>
        /// Used only when m_UnitType is None.
        /// </summary>
        [SerializeField]
        AxialCoords m_Coords;

        [SerializeField]
        bool m_Marker;

        [SerializeField]
        bool m_MarkedBee;

        [SerializeField]
        float m_Radius = 0.3f;

        [SerializeField]
        bool m_Plink = true;

        [SerializeField]
        float m_TimeBeforeHighlight;

        RectTransform m_HighlightMarker;

        /// <summary>
        /// Ensures StartHighlight runs once, and tells OnStateExit whether there is anything to
        /// clean up.
        /// </summary>
        bool m_WasStarted = false;

        Transform m_Unit;

        HighlightController.Highlight m_Highlight;

        public HighlightUnitState() { }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_IsInteruptable = false;

            if (m_TimeBeforeHighlight <= 0)
            {
                StartHighlight();
            }

            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_TimeBeforeHighlight > 0)
            {
                m_TimeBeforeHighlight -= Time.deltaTime;
            }

            // Converting every frame keeps the marker over the target as the camera or the unit
            // moves.
            if (m_Marker && m_WasStarted)
            {
                m_HighlightMarker.position = Camera.main.WorldToScreenPoint(m_Unit.position);
            }
            else if (!m_WasStarted && m_TimeBeforeHighlight <= 0)
            {
                StartHighlight();
                
            }
            
            NextState();
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            if(m_WasStarted)
            {
                m_Highlight.Deactivate();
                if (m_Marker)
                {
                    // The marker goes back to the pool, and the reference is cleared so the
                    // despawned object is not touched again.
                    Utils.ObjectPooling.ObjectPool.Despawn(m_HighlightMarker.gameObject);
                    m_HighlightMarker = null;
                }
            }
            
        }


        void StartHighlight()
        {
            m_WasStarted = true;
            
            // A unit is highlighted through its GameObject, while a tile is highlighted through
            // its world position.
            if(m_UnitType != UnitManager.UnitType.None)
            {
                m_Unit = UnitManager.Instance().GetUnitOfType(m_UnitType, m_MarkedBee).transform;
                m_Highlight = HighlightController.Instance.GetGameObjectHighlight(m_Unit.gameObject, m_Radius);
            }
            else
            {
                m_Unit = DorneBex.BaF.Game.Level.Instance().GetHexGrid().GetHexTile(m_Coords).transform;
                m_Highlight = HighlightController.Instance.GetPositionHighlight(m_Unit.transform.position, m_Radius);
            }


            m_Highlight.LoopedPlink();

            m_Highlight.scale = m_Radius;
            
            if (m_Marker)
            {
                m_HighlightMarker = GUIManager.Instance().CreateTutorialHighlight(Camera.main.WorldToScreenPoint(m_Unit.position));
            }
        }
    }
}
