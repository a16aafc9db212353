/*
 * Applies a fixed set of HUD visibility switches when entered, then advances at once. Each
 * serialized flag maps to one static GameHUD setter. The HUD is changed only at the moment of
 * entry, and nothing in this class restores the earlier settings.
 */
using UnityEngine;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class HUDConfigState : BaseState
    {
        /// <summary>
        /// Every flag defaults to true, so a state left unconfigured shows the whole HUD.
        /// </summary>
        [SerializeField]
        bool m_NectarDisplayEnabled = true;
        [SerializeField]
        bool m_PollenDisplayEnabled= true;
        [SerializeField]
        bool m_WaterDisplayEnabled= true;
        [SerializeField]
        bool m_LevelProgressBarEnabled = true;
        [SerializeField]
        bool m_WorkerBeeDisplayEnabled = true;
        [SerializeField]
        bool m_DungBeetleBallButtonEnabled = true;
        [SerializeField]
        bool m_BlackNinjaWaspButtonEnabled = true;
        [SerializeField]
        bool m_ScorpionButtonEnabled = true;
        [SerializeField]
        bool m_CreateWorkerButtonEnabled = true;
        [SerializeField]
        bool m_GameControlButtonsEnabled = true;
        [SerializeField]
        bool m_StartWaveButtonEnabled = true;

        public HUDConfigState() { }

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);

            GameHUD.SetNectarDisplayVisible(m_NectarDisplayEnabled);
            GameHUD.SetPollenDisplayVisible(m_PollenDisplayEnabled);
            GameHUD.SetWaterDisplayVisible(m_WaterDisplayEnabled);
            GameHUD.SetLevelProgressBarVisible(m_LevelProgressBarEnabled);
            GameHUD.SetWorkerBeeDisplayVisible(m_WorkerBeeDisplayEnabled);
            GameHUD.SetDungBeetleBallButtonVisible(m_DungBeetleBallButtonEnabled);
            GameHUD.SetBlackNinjaWaspVisible(m_BlackNinjaWaspButtonEnabled);
            GameHUD.SetScorpionButtonVisible(m_ScorpionButtonEnabled);
            GameHUD.SetCreateWorkerButtonVisible(m_CreateWorkerButtonEnabled);
            GameHUD.SetGameControlButtonsVisible(m_GameControlButtonsEnabled);
            // Unlike the others, this setter is named for enabling the start wave button rather
            // than showing it.
            GameHUD.SetStartWaveButtonEnabled(m_StartWaveButtonEnabled);
            NextState();
		}

	}
}
