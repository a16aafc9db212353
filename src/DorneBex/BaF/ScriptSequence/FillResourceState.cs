/*
 * Tops up one resource to a serialized minimum on entry, then advances at once. HoneyDew is read
 * from and added to the persistence manager, while every other type goes through the current
 * level's resources. Amounts already at or above the target are left unchanged, and nothing is
 * ever removed.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.ScriptSequence
{
    public class FillResourceState : BaseState
    {
        [SerializeField]
        FieldResource.ResourceType m_ResourceType;
        [SerializeField]
        float m_AmountFillTo;

        [SerializeField]
        bool m_FillHoneyDewImedialy;

        public FillResourceState() { }

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
            if(m_ResourceType != FieldResource.ResourceType.HoneyDew)
            {
                float availableResources = DorneBex.BaF.Game.Level.Instance().GetResources().GetAvailableResources(m_ResourceType);
                if(availableResources < m_AmountFillTo)
                {
                    DorneBex.BaF.Game.Level.Instance().GetResources().AddResources(m_ResourceType, m_AmountFillTo - availableResources);
                }

            }
            else
            {
                float honeyDew = Persistence.PersistenceManager.GetHoneyDewAmount();
                if(honeyDew < m_AmountFillTo)
                {
                    // The shortfall is truncated to an int: a target of 100 with 97.5 stored adds
                    // 2, leaving 99.5.
                    DorneBex.BaF.Persistence.PersistenceManager.AddHoneyDew((int)(m_AmountFillTo - honeyDew));
                }
            }
            
			// The top-up happens before the base entry logic runs.
			base.OnStateEnter(animator, stateInfo, layerIndex);

			NextState();
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateUpdate(animator, stateInfo, layerIndex);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit(animator, stateInfo, layerIndex);
		}
    }
}
