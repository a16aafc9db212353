/*
 * Idle tower state whose enter, update and exit only pass through to the base state, adding no
 * behaviour.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class TowerSleepState : UnitAIFSMState
    {
        public TowerSleepState() : base ()
        {

        }

        public override void OnEnter ()
        {
            base.OnEnter ();
        }

        public override void OnUpdate ()
        {
            base.OnUpdate ();
        }

        public override void OnExit ()
        {
            base.OnExit ();
        }
    }
}
