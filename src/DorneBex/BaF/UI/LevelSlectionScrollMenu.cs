/*
 * At start, builds a horizontal strip of level buttons, one per level file, each with a randomly
 * chosen sprite and a level number counted from 1. SetWidth must run before CreateButtons, because
 * it sizes this rect and computes m_ButtonWidth, and the button positions depend on both.
 */
using DorneBex.BaF.Game;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class LevelSlectionScrollMenu : MonoBehaviour
    {
        [SerializeField]
        private LevelFile[] m_LevelFiles;
        [SerializeField]
        private Sprite[] m_LevelSprites;
        [SerializeField]
            private GameObject m_LevelButtonPrefab;
        [SerializeField]
        private float m_Margin = 1f;

        private float m_ButtonWidth;

        private void Start()
        {
            SetWidth();
            CreateButtons();
        }

        private void Update()
        { 
            
        }

        private void SetWidth()
        {
            // Each button takes its width plus one margin, with one extra margin at the end.
            // Example: 200-wide buttons, margin 1 and 3 levels give 201 * 3 + 1 = 604.
            float width = (m_LevelButtonPrefab.GetComponent<RectTransform>().rect.width + m_Margin) * m_LevelFiles.Length + m_Margin;
            RectTransform rectTransform = GetComponent<RectTransform>();
            Rect rect = rectTransform.rect;
            rect.width = width;
            rectTransform.sizeDelta = new Vector2(width, rect.height);
            m_ButtonWidth = m_LevelButtonPrefab.GetComponent<RectTransform>().rect.width + m_Margin;
            // Shifts the strip by half its width minus one slot; with 604 and 201 that is 101.
            transform.localPosition = new Vector3(width / 2f - m_ButtonWidth, 0f, 0f);
        }

        private void CreateButtons()
        {
            for(int i = 0 ; i < m_LevelFiles.Length ; ++i)
            {
                CreateButton(i, m_LevelFiles[i]);
            }
        }

        private void CreateButton(int in_Position, LevelFile in_LevelFile)
        {
            LevelSelectionButton button = Instantiate(m_LevelButtonPrefab).GetComponent<LevelSelectionButton>();
            button.transform.parent = transform;
            // Centers button i in slot i counted from the rect's left edge. With width 604 and
            // 201-wide slots, button 0 lands at 0 + 100.5 - 302 = -201.5.
            button.transform.localPosition = new Vector3(in_Position * m_ButtonWidth + m_ButtonWidth / 2f - GetComponent<RectTransform>().rect.width / 2f, 0f, 0f);
            button.transform.localScale = Vector3.one;
            // The integer Random.Range excludes its maximum, so any sprite can be picked; the
            // array must not be empty.
            Sprite sprite = m_LevelSprites[Random.Range(0, m_LevelSprites.Length)];
            button.Initialize(sprite, in_Position + 1, in_LevelFile);
        }
    }
}
