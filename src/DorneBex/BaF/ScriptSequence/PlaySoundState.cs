/*
 * Plays the configured SoundType through AudioManager on entry, looped when m_Looped is set, then
 * calls NextState within the same entry call.
 */
using DorneBex.BaF.Audio;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class PlaySoundState : BaseState
    {
        [SerializeField]
        private SoundType m_Sound;

        [SerializeField]
        private bool m_Looped = false;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            AudioManager.PlaySound(m_Sound, m_Looped, 1.0f);
            NextState();
        }
    }
}
