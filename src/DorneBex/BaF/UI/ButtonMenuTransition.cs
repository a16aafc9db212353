/*
 * Button click handler that opens its configured menu through the menu manager and does nothing
 * when the target is NONE.
 */
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class ButtonMenuTransition : MonoBehaviour
    {
        [SerializeField]
        private MenuID m_TargetMenuID;

        public void OnClick()
        {
            if (m_TargetMenuID != MenuID.NONE)
            {
                MenuManager.Instance().OpenMenu(m_TargetMenuID);
            }
        }
    }
}
