/*
 * Button that reports a fixed result to the dialog it belongs to. Until it has a listener, it
 * searches its parents each frame for an IModalDialogButtonListener and registers with it. The
 * listener property lets the manager attach the button explicitly, deregistering from any previous
 * listener first. Clicks raise OnButtonPressed with the serialized result.
 */
using UnityEngine;
using UnityEngine.UI;

using DorneBex.Utils;

using DorneBex.BaF.UI;

namespace DorneBex.BaF.UI
{
    [RequireComponent(typeof(Button))]
    public class ModalDialogButton : MonoBehaviour
    {
        public delegate void DelegateButtonPressed(ModalDialogButton in_Button, ModalDialogResult in_Result);
        public event DelegateButtonPressed OnButtonPressed;

        [SerializeField]
        private ModalDialogResult m_ResultType;
         
        // The dialog that will be listening to this button's events. 
        private IModalDialogButtonListener m_Listener = null;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() => {
                OnClick();
            });
        }

        private void Update()
        {
            if (m_Listener == null)
            {
                m_Listener = GetComponentInParent<IModalDialogButtonListener>();
                if (m_Listener != null)
                {
                    m_Listener.RegisterButton(this);
                }
            }
        }

        public void OnClick()
        { 
            if (OnButtonPressed != null)
            {
                OnButtonPressed(this, m_ResultType);
            }
        }

        public IModalDialogButtonListener listener
        {
            get { return m_Listener; }
            set
            {
                if(m_Listener != null)
                {
                    m_Listener.DeregisterButton(this);
                }
                // Assigning null only deregisters; the manager detaches the shared background
                // button this way when its dialog starts closing.
                m_Listener = value;

                if(m_Listener != null)
                {
                    m_Listener.RegisterButton(this);
                }
            }
        }
    }
}
