/*
 * Drives a long-touch tutorial step through the task overview panel. On entry it shows the start
 * text and sprite and listens to two static LongTouchIndicatorController events. A full charge
 * marks the current task done and swaps in the fully-charged text and sprite. A cancel starts a
 * short countdown in m_CurrentCancelTime, and OnStateUpdate restores the start text when that
 * countdown reaches zero. Both subscriptions are removed on exit.
 */
using UnityEngine;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class LongTouchTaskCommand : BaseState
    {

        //START TASK
        [SerializeField]
        private string m_TaskTextIdStart;
        [SerializeField]
        private Sprite m_TaskSpriteStart = null;
        //IS CHARGING
        [SerializeField]
        private string m_TaskTextIdChargingStart;
        [SerializeField]
        private Sprite m_TaskSpriteChargingStart = null;
        //FULLY CHARGED
        [SerializeField]
        private string m_TaskTextIdFullCharged;
        [SerializeField]
        private Sprite m_TaskSpriteIdFullCharged = null;

        /// <summary>
        /// Seconds left before the start task is shown again. Only positive values count down, so
        /// both the default 0 and the -1 set on full charge leave it idle.
        /// </summary>
        private float m_CurrentCancelTime;
        /// <summary>
        /// Copied into the countdown on each cancel; at 60 frames per second, 0.25 s runs out after
        /// about 15 updates.
        /// </summary>
        private float m_TimeSinceCancelTaskAppears = 0.25f;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            PlayerTaskOverviewController.Instance.Show(GetText(m_TaskTextIdStart), m_TaskSpriteStart);

            // Removing before adding leaves a single subscription from this instance, even if the
            // state is entered twice without an exit in between.
            LongTouchIndicatorController.OnDelegateLongTouchFullyCharged -= OnLongTouchFullyCharged;
            LongTouchIndicatorController.OnDelegateLongTouchFullyCharged += OnLongTouchFullyCharged;

            LongTouchIndicatorController.OnLongTouchCanceled -= OnLongTouchCanceled;
            LongTouchIndicatorController.OnLongTouchCanceled += OnLongTouchCanceled;

            
            base.OnStateEnter(animator, stateInfo, layerIndex);    
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);

            if (m_CurrentCancelTime > 0.0f)
            {
                m_CurrentCancelTime -= Time.deltaTime;

                // This check sits inside the positive branch, so the start task is re-shown once
                // per cancel, on the frame the countdown crosses zero.
                if(m_CurrentCancelTime <= 0.0f)
                {
                    //NOTE: Delay is over, show start task again
                    PlayerTaskOverviewController.Instance.Show(GetText(m_TaskTextIdStart), m_TaskSpriteStart);
                }
            }

            // NextState is called on every update, after the cancel countdown has been handled.
            NextState();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            LongTouchIndicatorController.OnDelegateLongTouchFullyCharged -= OnLongTouchFullyCharged;
            LongTouchIndicatorController.OnLongTouchCanceled -= OnLongTouchCanceled;

            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        private string GetText(string in_Id)
        {
           return I2.Loc.LocalizationManager.GetTermTranslation(in_Id);
        }

        
        private void OnLongTouchFullyCharged()
        {
            try
            {
                PlayerTaskOverviewController.Instance.MarkTaskAsDone(-1);
                PlayerTaskOverviewController.Instance.Show(GetText(m_TaskTextIdFullCharged), m_TaskSpriteIdFullCharged);
                // Setting -1 stops a running cancel countdown so the start text cannot replace the
                // fully-charged text; a later cancel restarts it.
                m_CurrentCancelTime = -1;
            }
            catch (System.Exception ex)
            {
                DorneBex.Utils.ExceptionHandler.HandleException(ex);
            }
        }

        
        private void OnLongTouchCanceled()
        {
            try
            {
                m_CurrentCancelTime = m_TimeSinceCancelTaskAppears;
            }
            catch (System.Exception ex)
            {
                DorneBex.Utils.ExceptionHandler.HandleException(ex);
            }
        }

        private void OnLongTouchStarted()
        {
            try
            {
                PlayerTaskOverviewController.Instance.MarkTaskAsDone(-1);
                PlayerTaskOverviewController.Instance.Show(GetText(m_TaskTextIdChargingStart), m_TaskSpriteChargingStart);
            }
            catch (System.Exception ex)
            {
                DorneBex.Utils.ExceptionHandler.HandleException(ex);
            }
        }
    }
}
