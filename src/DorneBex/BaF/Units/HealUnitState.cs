/*
 * Heal state that holds a target unit given by SetTargetUnit. On entry it calls GoToTargetUnit,
 * whose result is ignored. OnExit stops coroutines and drops the OnArrivedAtTargetTile
 * subscription from the movement controller. Of the two arrival handlers, OnArrivedAtTargetTile
 * only stops movement, while OnReturnedToHive also pops the state.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
    public class HealUnitState : UnitAIFSMState
    {
        Unit m_TargetUnit;
        
        public HealUnitState()
            : base()
        {
        }

        public override void OnEnter()
        {
            base.OnEnter();

            GoToTargetUnit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnExit()
        {
            base.OnExit();

			StopAllCoroutines();
            // Unsubscribing on exit keeps a later arrival from calling into this state.
            m_AIController.movementController.OnArrivedAtTarget -= OnArrivedAtTargetTile;
        }

        public void SetTargetUnit(Unit in_Unit)
        {
            m_TargetUnit = in_Unit; 
        }

        bool GoToTargetUnit()
        {
            return false;
        }

        void OnArrivedAtTargetTile()
        {
            try
            {
                // The handler removes itself first, so it runs once per subscription.
                m_AIController.movementController.OnArrivedAtTarget -= OnArrivedAtTargetTile;
                m_AIController.movementController.StopMovement();
            }
            catch (System.Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }
        
        void OnReturnedToHive()
        {
            try
            {
                m_AIController.movementController.StopMovement();
                m_AIController.movementController.OnArrivedAtTarget -= OnReturnedToHive;
                // Movement is stopped and the handler removed before popping, so neither outlives
                // the state.
                m_FSM.PopState();
            }
            catch (System.Exception exc)
            {
                // Exceptions are caught here so they do not escape into the movement controller's
                // event raise.
                ExceptionHandler.HandleException(exc);
            }
        }
    }
}
