/*
 * Tutorial step that spawns a rescue prefab on a hex cell and waits until a set number of bee
 * rescues has been reported. An optional task text is kept updated with the remaining count.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.BaF.UI;


namespace DorneBex.BaF.ScriptSequence
{
    public class BeeRescueState : BaseState 
    {
        [SerializeField]
        private int m_Count;
        private int m_RemainingCount;
        [SerializeField]
        private GameObject m_RescuePrefab;
        [SerializeField]
        private AxialCoords m_Coords;
        [SerializeField]
        private string m_TextID;
        
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The counter is reset on every entry because the behaviour instance is reused when
            // the state is entered again.
            m_RemainingCount = m_Count;
            GameObject bee = Instantiate(m_RescuePrefab, Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(m_Coords), Quaternion.identity);

            BeeRescueController.OnBeeRescued -= OnBeeRescued;
            BeeRescueController.OnBeeRescued += OnBeeRescued;

            if (m_TextID != null && m_TextID != string.Empty)
            {
                PlayerTaskOverviewController.Instance.Show(GetText());
            }

            base.OnStateEnter(animator, stateInfo, layerIndex);
        }


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            BeeRescueController.OnBeeRescued -= OnBeeRescued;

            base.OnStateExit(animator, stateInfo, layerIndex);
        }


        private string GetText()
        {
            string rawLoca = I2.Loc.LocalizationManager.GetTermTranslation(m_TextID);
            // The translated term is used as a format string whose {0} receives the remaining
            // count, clamped so it never shows below 0.
            return string.Format(rawLoca, Mathf.Max(0, m_RemainingCount));
        }


        private void OnBeeRescued(WorkerBee in_Bee)
        {
            // With m_Count 3, rescues take the counter to 2, 1 and 0; only the third unsubscribes
            // and advances the sequence.
            m_RemainingCount--;
            if (m_RemainingCount == 0)
            {
                BeeRescueController.OnBeeRescued -= OnBeeRescued;

                NextState();
            }
            // The text is refreshed after advancing as well, so the final update shows 0.
            if (m_TextID != null && m_TextID != string.Empty)
            {
                PlayerTaskOverviewController.Instance.ReplaceText(GetText());
            }
        }
    }
}
