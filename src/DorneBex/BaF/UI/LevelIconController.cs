/*
 * One level marker of a permanent upgrade row: an Image whose sprite shows the level's state and a
 * Text with the level's value. PermanentUpgradeItemController sets state, text and textColor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    public class LevelIconController : MonoBehaviour
    {
        public enum State
        {
            Empty,          // level not unlocked yet
            Unlocked,       // level unlocked, further levels remain
            Highlighted,    // the next level to research
            Full,           // every level of the item is unlocked
        }

        [SerializeField] private Image  m_Image;
        [SerializeField] private Text   m_Label;

        [SerializeField] private Sprite m_EmptySprite;
        [SerializeField] private Sprite m_UnlockedSprite;
        [SerializeField] private Sprite m_HighlightedSprite;
        [SerializeField] private Sprite m_FullSprite;

        private State m_State = State.Empty;

        #region Accessors

        public State state
        {
            get { return m_State; }
            set
            {
                m_State = value;
                if (m_Image != null)
                    m_Image.sprite = GetSprite(value);
            }
        }

        public string text
        {
            get { return m_Label.text; }
            set { m_Label.text = value; }
        }

        public Color textColor
        {
            get { return m_Label.color; }
            set { m_Label.color = value; }
        }

        #endregion

        private Sprite GetSprite(State in_State)
        {
            switch (in_State)
            {
                case State.Unlocked:    return m_UnlockedSprite;
                case State.Highlighted: return m_HighlightedSprite;
                case State.Full:        return m_FullSprite;
                default:                return m_EmptySprite;
            }
        }
    }
}
