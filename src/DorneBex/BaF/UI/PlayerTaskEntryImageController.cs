/*
 * Adds an optional image to a task list entry.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Controller component for a task entry with an image
    /// </summary>
    public class PlayerTaskEntryImageController : PlayerTaskEntryController
    {
        [SerializeField]
        Image m_Image;

        /// <summary>
        /// Write-only. A null sprite hides the image's object so the entry shows text only; any
        /// other sprite shows it.
        /// </summary>
        public Sprite image
        {
            set
            {
                m_Image.sprite = value;
                if(value == null)
                {
                    m_Image.gameObject.SetActive(false);
                }
                else
                {
                    m_Image.gameObject.SetActive(true);
                }
            }
        }
    }
}
