/*
 * Filters player interactions during a script step and waits for a list of interaction conditions
 * to be met. An interaction must pass the input block, the white or black list, and every
 * remaining condition. When it passes, conditions of that interaction type are removed. Once the
 * list is empty, each update either sets the configured branch trigger or calls NextState; with a
 * trigger name set, NextState is also called on entry.
 */
using UnityEngine;
using System.Collections.Generic;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class InteraktionState : BaseState
    {
        [SerializeField]
        List<InteractionType> m_InteractionList;
        [SerializeField]
        List<InteractionCondition> m_InteractionConditions;

        [SerializeField]
        bool m_CheckMenu = false;

        /// <summary>
        /// WhiteList allows only the listed types, BlackList refuses the listed types, and None
        /// allows all.
        /// </summary>
        enum ListType
        {
            WhiteList,
            BlackList,
            None
        }
        [SerializeField]
        ListType m_ListType = ListType.None;
        [SerializeField]
        string m_TriggerName = string.Empty;

        public InteraktionState() { }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_IsInteruptable = true;
            base.OnStateEnter(animator, stateInfo, layerIndex);
            if (string.IsNullOrEmpty(m_TriggerName) == false)
            {
                NextState();
            }
        }

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            // An empty list at entry completes the step on the first update. With a trigger name
            // set, the trigger is set again on every later update.
            if(m_InteractionConditions.Count == 0)
            {
                if (string.IsNullOrEmpty(m_TriggerName) == false)
                {
                    m_ScriptSequence.SetBranchTrigger(m_TriggerName, false);
                }
                else
                {
                    NextState();
                }
            }
        }

        public override bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
           // While input is blocked, camera dragging is the only interaction still accepted.
           if(m_ScriptSequence.IsInputBlocked() && in_Type != InteractionType.CameraDrag)
            {
                return false;
            }
            if(IsInteractionPossible(in_Type, in_Data))
            {
                // Walking backwards lets RemoveAt run without skipping the next element. Example:
                // with two conditions of type A and one of type B, a valid A interaction leaves
                // only B.
                for (int i = m_InteractionConditions.Count - 1; i >= 0; --i)
                {
                    if(m_InteractionConditions[i].type == in_Type)
                    {
                        m_InteractionConditions.RemoveAt(i);
                    }
                }
                return true;
            }
            return false;
        }

        public override bool IsInteractionPossible(InteractionType in_Type, InteractionData in_Data)
        {
            if(!IsInteractionPossible(in_Type))
            {
                return false;
            }

            // Every remaining condition is asked, not only those matching in_Type, so any of them
            // can veto an interaction.
            for (int i = 0; i < m_InteractionConditions.Count; ++i )
            {
                if(!m_InteractionConditions[i].ValidateInteraction(in_Type, in_Data))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool IsInteractionPossible(InteractionType in_Type)
        {
            // Unless m_CheckMenu is set, closing the tower upgrade menu and unlocking an upgrade
            // bypass the list check.
            if (m_CheckMenu == false)
            {
                if (in_Type == InteractionType.CloseTowerUpgradeMenu || in_Type == InteractionType.UnlockTowerUpgrade)
                {
                    return true;
                }
            }

            switch(m_ListType)
            {
                case ListType.BlackList:
                    if (m_InteractionList.Contains(in_Type))
                    {
                        return false;
                    }
                    break;
                case ListType.WhiteList:
                    if (m_InteractionList.Contains(in_Type) == false)
                    {
                        return false;
                    }
                    break;
                case ListType.None:
                    // in this case doesn't matter what the interaction Type is
                    break;
            }

            return true;
        }
    }
}
