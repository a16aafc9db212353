/*
 * Shows a touch-gesture hint from a start point to a target point. Each point is taken from a unit
 * of a given type or from a hex tile at fixed coordinates. The hint is created on entry, or only
 * after the long-touch indicator reports a full charge when m_StartIfLongTouchCharged is set; a
 * cancelled long touch removes it again. NextState is called on every update. OnStateExit detaches
 * both static handlers and returns the hint to the object pool.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class TouchGestureState : BaseState
    {
        /// <summary>
        /// UnitType.None makes m_StartCoords the start point instead of a unit.
        /// </summary>
        [SerializeField]
        private UnitManager.UnitType m_UnitType;

        /// <summary>
        /// UnitType.None makes m_TargetCoords the target instead of a unit.
        /// </summary>
        [SerializeField]
        private UnitManager.UnitType m_TargetType;

        [SerializeField]
        private AxialCoords m_StartCoords;

        [SerializeField]
        private AxialCoords m_TargetCoords;

        [SerializeField]
        private bool m_StartIfLongTouchCharged;

        /// <summary>
        /// Passed to GetUnitOfType for the start unit only; the target lookup always passes false.
        /// </summary>
        [SerializeField]
        private bool m_MarkedBee;

        private TouchGestureVisualization m_TouchGesture;
        private Transform m_Unit;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_StartIfLongTouchCharged)
            {
                // These are static events, so remove-then-add keeps a single subscription even
                // after repeated entries.
                LongTouchIndicatorController.OnDelegateLongTouchFullyCharged -= OnTouchIndicatorFullyCharged;
                LongTouchIndicatorController.OnDelegateLongTouchFullyCharged += OnTouchIndicatorFullyCharged;
                LongTouchIndicatorController.OnLongTouchCanceled -= OnTouchIndicatorCanceled;
                LongTouchIndicatorController.OnLongTouchCanceled += OnTouchIndicatorCanceled;
            }
            else
            {
                StartTouchGesture();
            }

            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            NextState();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);

            // Detached in every case; removing a handler that was never added has no effect on a
            // C# event.
            LongTouchIndicatorController.OnDelegateLongTouchFullyCharged -= OnTouchIndicatorFullyCharged;
            LongTouchIndicatorController.OnLongTouchCanceled -= OnTouchIndicatorCanceled;
            if (m_TouchGesture != null)
            {
                ObjectPool.Despawn(m_TouchGesture.gameObject);
            }
        }

        private void StartTouchGesture()
        {
            if (m_UnitType != UnitManager.UnitType.None)
            {
                // Only positions are passed to Initialise, and they are read at this moment.
                m_Unit = UnitManager.Instance().GetUnitOfType(m_UnitType, m_MarkedBee).transform;
            }
            else
            {
                m_Unit = Level.Instance().GetHexGrid().GetHexTile(m_StartCoords).transform;
            }

            Transform target = null;
            if (m_TargetType != UnitManager.UnitType.None)
            {
                target = UnitManager.Instance().GetUnitOfType(m_TargetType, false).transform;
            }
            else
            {
                target = Level.Instance().GetHexGrid().GetHexTile(m_TargetCoords).transform;
            }

            // The hint comes from the GUI manager; OnStateExit and the cancel handler return it
            // through ObjectPool.Despawn.
            m_TouchGesture = GUIManager.Instance().CreateTouchGestureVisualization();
            m_TouchGesture.Initialise(m_Unit.position, target.position);
        }

        private void OnTouchIndicatorFullyCharged()
        {
            try
            {
                // Runs from a static event, so exceptions go to ExceptionHandler instead of
                // reaching the code that raised the event.
                StartTouchGesture();
            }
            catch (System.Exception e)
            {
                Utils.ExceptionHandler.HandleException(e);
            }
        }

        private void OnTouchIndicatorCanceled()
        {
            try
            {
                if (m_TouchGesture != null)
                {
                    ObjectPool.Despawn(m_TouchGesture.gameObject);
                    // Clearing the reference lets a later full charge create a new hint and keeps
                    // OnStateExit from despawning it a second time.
                    m_TouchGesture = null;
                }
            }
            catch (System.Exception e)
            {
                Utils.ExceptionHandler.HandleException(e);
            }
        }
    }
}
