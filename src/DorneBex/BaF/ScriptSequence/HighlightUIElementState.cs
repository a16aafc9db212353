/*
 * Puts a pulsing highlight on a named UI element after an optional delay and removes it on exit.
 * Each update counts the delay down and, once it has run out, calls Init until the element has
 * been found; a failed lookup is simply retried next frame. For menu elements the highlight canvas
 * is lifted to sorting order 9 so it draws above the menu. The earlier order is restored on exit.
 */
using UnityEngine;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class HighlightUIElementState : BaseState
    {
        [SerializeField]
        string m_Parent;
        [SerializeField]
        string m_ElementName;

        [SerializeField]
        bool m_Menu;

        [SerializeField]
        float m_Radius = 0.3f;

        [SerializeField]
        bool m_Plink = true;

        [SerializeField]
        float m_TimeBeforeHighlight;

        /// <summary>
        /// Guards the one-time capture of the canvas's original sorting order.
        /// </summary>
        bool m_WasStarted = false;
        /// <summary>
        /// Set only once a RectTransform was found and highlighted; until then Init runs on every
        /// update.
        /// </summary>
        bool m_WasInit;
        int m_SortingIndex;

        RectTransform m_UIElement;
        HighlightController.Highlight m_Highlight;

        public HighlightUIElementState() { }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_IsInteruptable = false;

            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // With 0.5 seconds set, the counter shrinks by each frame's delta time, and Init first
            // runs on the update after it reaches 0 or below.
            if(m_WasInit == false && m_TimeBeforeHighlight <= 0)
            {
                Init();
            }
            else if (m_TimeBeforeHighlight > 0)
            {
                m_TimeBeforeHighlight -= Time.deltaTime;
            }

            NextState();
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            if(m_Highlight != null)
            {
                m_Highlight.Deactivate();
            }
            
            // Restores the order saved by Init.
            if(m_Menu)
            {
                Canvas canvas = HighlightController.Instance.GetComponent<Canvas>();
                canvas.sortingOrder = m_SortingIndex;
            }
        }


        void Init()
        {
            GameObject obj = null;

            // With a parent name, the element is looked up only as a child of that parent.
            if (!string.IsNullOrEmpty(m_Parent))
            {
                obj = GameObject.Find(m_Parent);
            
                if(obj != null)
                {
                    Transform child = obj.transform.Find(m_ElementName);
                    obj = child != null ? child.gameObject : null;
                }
                else
                {
                    Debug.LogError("GameObject not found: " + m_Parent);
                }
            }
            else
            {
                obj = GameObject.Find(m_ElementName);
            }                

            
            if (obj == null)
            {
                // Falls back to the instantiated name, since Unity appends "(Clone)" to copies
                // made with Instantiate.
                obj = GameObject.Find(m_ElementName + "(Clone)");
            }

            if (obj != null)
            {
                m_UIElement = obj.GetComponent<RectTransform>();
            }

            if (m_UIElement != null)
            {
                m_Highlight = HighlightController.Instance.GetGUIHighlight(m_UIElement.gameObject, m_Radius);
                m_Highlight.LoopedPlink();
                m_WasInit = true;
            }



            if (m_Menu)
            {
                Canvas canvas = HighlightController.Instance.GetComponent<Canvas>();
                // The original order is saved only on the first call, because Init can repeat and
                // would otherwise save 9.
                if (!m_WasStarted)
                {
                    m_SortingIndex = canvas.sortingOrder;
                    m_WasStarted = true;
                }
                canvas.sortingOrder = 9;
            }

        }
    }
}
