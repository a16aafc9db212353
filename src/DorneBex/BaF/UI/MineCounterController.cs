using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Controller behaviour for displaying the laying of remaining mines in the head-up display.
    /// </summary>
    public class MineCounterController : MonoBehaviour
    {
        [SerializeField]
        private MineThrowState m_MineThrowState;
        [SerializeField]
        private Text m_Text;

        #region Unity Interface

        // Update is called once per frame
        private void LateUpdate()
        {
            // Display number of ready mines
            m_Text.text = m_MineThrowState.readyMines.ToString();
        }

        #endregion
    }
}
