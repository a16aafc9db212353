/*
 * Keeps the cursor in step with the mouse: a coroutine started once shows or hides the cursor
 * whenever mouse presence changes, checking at a fixed interval, while each frame swaps to the
 * closed texture when the right button is held.
 */
using System.Collections;
using UnityEngine;
using DorneBex.Utils;

namespace DorneBex
{
    public class MouseDetection : MonoBehaviour
    {
        [SerializeField]
        private Texture2D m_CursorTexture;

        [SerializeField]
        private Texture2D m_CursorClosedTexture;

        [SerializeField]
        private CursorMode m_CursorMode;

        /// <summary>
        /// Seconds between mouse-presence checks in DetectMouse.
        /// </summary>
        [SerializeField]
        private float m_DetectionInterval = 10.0f;

        [SerializeField]
        private Vector2 m_CursorHotspot = Vector2.zero;

        void Start()
        {
            StartCoroutine(DetectMouse());
            Cursor.SetCursor(m_CursorTexture, m_CursorHotspot, m_CursorMode);
        }

        void Update()
        {
            if (Input.mousePresent)
            {
                // Button 1 is the right button; the cursor is set every frame while a mouse is
                // present, not only when the button changes.
                if (Input.GetMouseButton(1))
                {
                    Cursor.SetCursor(m_CursorClosedTexture, m_CursorHotspot, m_CursorMode);
                }
                else
                {
                    Cursor.SetCursor(m_CursorTexture, m_CursorHotspot, m_CursorMode);
                }
            }
        }

        private IEnumerator DetectMouse()
        {
            while (true)
            {
                bool showCursor = Input.mousePresent;

                if (Cursor.visible != showCursor)
                    Cursor.visible = showCursor;
                
                // The loop resumes only after the nested wait coroutine finishes.
                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(m_DetectionInterval));
            }
        }
    }
}
