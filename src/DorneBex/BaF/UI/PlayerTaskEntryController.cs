using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Controller component for a single entry of a task list.
    /// </summary>
    public class PlayerTaskEntryController : MonoBehaviour
    {
        [SerializeField]
        private Image   m_CheckedImage;

        [SerializeField]
        private Text    m_Label;

        private string  m_Text;

        private bool    m_TaskCompleted;

        #region Unity Interface

        private void OnEnable()
        {
            completed = false;
        }

        private void OnDisable()
        {
        }

        #endregion

        #region Public Methods

        // Shows a newly added item
        public void Show()
        {
        }

        #endregion

        #region Public Properties

        // The text to display.
        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value;
                m_Label.text = m_Text;
            }
        }

        // True marks this list entry as completed, false as not completed
        public bool completed
        {
            get { return m_TaskCompleted; }
            set
            {
                m_TaskCompleted = value;
                m_CheckedImage.enabled = m_TaskCompleted;
                if(m_TaskCompleted)
                {
                    GetComponent<Animator>().SetTrigger("StatusChange");
                }
            }
        }

        #endregion

    }
}
