/*
 * Sequence step that unlocks or locks one persisted feature and completes immediately on entry.
 */
using UnityEngine;
using DorneBex.BaF.UI;
using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.ScriptSequence
{
    public class EnableDisableFeatureState : BaseState
    {

        [SerializeField]
        private FeatureType m_FeatureType;

        [SerializeField]
        private bool m_EnableFeature = true;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The base entry runs first, so the NextState below is not undone by its flag reset.
            base.OnStateEnter(animator, stateInfo, layerIndex);

            // FeatureType.None leaves persistence untouched but still completes the step.
            if (m_FeatureType != FeatureType.None)
            {
                if (m_EnableFeature)
                {
                    PersistenceManager.UnlockFeature(m_FeatureType);
                }
                else
                {
                    PersistenceManager.LockFeature(m_FeatureType);
                }
            }
            NextState();
        }

    }
}
