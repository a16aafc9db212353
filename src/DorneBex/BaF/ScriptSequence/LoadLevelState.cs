/*
 * Starts loading another level when entered: the level file is handed to LevelManager for
 * automatic loading, and the game loop returns to the loading screen menu. With no level file
 * assigned, the state does nothing and does not advance. Every interaction is accepted while it is
 * active.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class LoadLevelState : BaseState
    {
        [SerializeField]
        LevelFile m_LevelToLoad;

        public LoadLevelState() {}

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
            base.OnStateEnter(animator, stateInfo, layerIndex);
            
            if(m_LevelToLoad != null)
            {
                DorneBex.Utils.Singleton<LevelManager>.Instance.AutoLoadLevel(m_LevelToLoad);
                GameLoop.Instance().BackToMenu(MenuID.LoadingScreen);
            }
            
		}

        public override bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
            return true;
        }
	}
}
