/*
 * Grants m_Amount premium items of the configured type through the persistence manager after the
 * base entry logic, then advances immediately; each entry into this state grants the items again.
 */
using UnityEngine;
using DorneBex.BaF.Premium;

namespace DorneBex.BaF.ScriptSequence
{
    public class GivePremiumItemsState : BaseState
    {
        [SerializeField]
        PremiumItemType m_PremiumItemType;
        [SerializeField]
        int m_Amount;

        public GivePremiumItemsState() { }

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
            base.OnStateEnter(animator, stateInfo, layerIndex);
            Persistence.PersistenceManager.AddPremiumItems(m_PremiumItemType, m_Amount);
            NextState();
		}

	}
}
