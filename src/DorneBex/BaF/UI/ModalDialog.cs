/*
 * Base behaviour for a UI modal dialog that the dialog manager instantiates, queues and shows one
 * at a time. Start runs Initialise and then OnEnter. Initialise leaves the dialog unclosable until
 * OnOpenAnimationEnded runs; after that, Escape raises a Cancel result. Result buttons register
 * with the dialog and forward their result through OnModalDialogResult, which the manager also
 * listens to so it can call Close. Close only fires the Animator's "Close" trigger;
 * OnCloseAnimationEnded then runs OnExit and raises OnModalDialogClosed, where the manager
 * disposes of the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;

using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// The root must be a RectTransform so the manager can parent, size and order the dialog among
    /// its UI children.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ModalDialog : MonoBehaviour, IModalDialogButtonListener
    {
        public delegate void DelegateModalDialogClosed(ModalDialog in_Dialog);
        public delegate void DelegateModalDialogOpened(ModalDialog in_Dialog);
        public delegate void DelegateModalDialogResult(ModalDialog in_Dialog, ModalDialogResult in_ResultType);
        /// <summary>
        /// Raised with a button's result, or Cancel from Escape. The manager's handler on it starts
        /// closing the dialog, and any callback passed at creation was added first, so it runs
        /// before the manager's handler.
        /// </summary>
        public event DelegateModalDialogResult OnModalDialogResult;
        public event DelegateModalDialogOpened OnModalDialogOpened;
        public event DelegateModalDialogClosed OnModalDialogClosed;

        [SerializeField]
        private RectTransform m_ButtonContainer;

        [SerializeField]
        protected Text m_MessageLabel;

        [SerializeField]
        private ModalDialogType m_DialogType;

        /// <summary>
        /// False from Initialise until the opening animation ends, so Escape cannot cancel a dialog
        /// that is still animating in.
        /// </summary>
        private bool m_DialogCanBeClosed; 

        [SerializeField]
        private List<ButtonConfig> m_ButtonConfigs = new List<ButtonConfig>();

        [SerializeField]
        private bool m_HasModalBackground = true;

        private bool m_AutoClose = true;

        private void Start()
        {
            Initialise();
            OnEnter();
        }

        private void Update()
        {
            OnUpdate();

            // Close this modal if escape is pressed. 
            if (Input.GetKeyUp(KeyCode.Escape) && m_DialogCanBeClosed)
            {
                // Only the Escape path plays the cancel sound; calling OnCloseButtonPressed
                // directly is silent.
                AudioManager.PlaySound(SoundType.UI_ButtonClickCancel, false, 1f);
                OnCloseButtonPressed();
            }
        }

        /// <summary>
        /// Instantiates the manager's button layout prefab for this type under the button
        /// container; if the type has no prefab, nothing is added. SetParent keeps the world
        /// transform, so scale, local position and anchored position are reset to place the layout
        /// at the container's origin.
        /// </summary>
        public virtual void CreateButtons(ButtonConfigType in_ButtonConfigType)
        {
            var buttonConfigPrefab = ModalDialogManager.GetButtonConfigPrefab(in_ButtonConfigType);
            if(buttonConfigPrefab != null)
            {
                var newConfig = Instantiate(buttonConfigPrefab) as Transform;
                newConfig.SetParent(m_ButtonContainer);
                newConfig.localScale = Vector3.one;
                newConfig.localPosition = Vector3.zero;

                newConfig.GetComponent<RectTransform>().anchoredPosition = Vector2.zero; 
            }
        }

        public void RegisterButton(ModalDialogButton in_Button)
        {
            // Removing before adding means registering the same button twice still leaves one
            // handler, so each press raises one result.
            in_Button.OnButtonPressed -= OnResultButtonPressed;
            in_Button.OnButtonPressed += OnResultButtonPressed;
        }

        public void DeregisterButton(ModalDialogButton in_Button)
        {
            in_Button.OnButtonPressed -= OnResultButtonPressed;
        }

        public virtual void Close()
        {
            // Requires an Animator with a "Close" trigger; the dialog stays in place until
            // OnCloseAnimationEnded runs.
            GetComponent<Animator>().SetTrigger("Close");
        }

        public string message
        {
            get { return m_MessageLabel.text; }
            set { m_MessageLabel.text = value; }
        }

        public ModalDialogType dialogType
        {
            get { return m_DialogType; }
            set { m_DialogType = value; }
        }

        public bool autoClose
        {
            get { return m_AutoClose; }
            set { m_AutoClose = value; }
        }

        /// <summary>
        /// Read by the manager when the dialog is shown, to decide whether to place the shared
        /// modal background behind it.
        /// </summary>
        public bool hasModalBackground
        {
            get { return m_HasModalBackground; }
        }

        protected virtual void OnEnter()
        {
        }

        protected virtual void OnExit()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void Initialise()
        {
            // Every re-initialisation, including one triggered by a subclass, makes the dialog
            // unclosable by Escape until OnOpenAnimationEnded runs again.
            m_DialogCanBeClosed = false;
        }

        protected virtual void OnResultButtonPressed(ModalDialogButton in_Button, ModalDialogResult in_ResultType)
        {
            // If a caller's callback throws, handlers added after it (including the manager's
            // close handler) are skipped, and the exception goes to ExceptionHandler instead of
            // propagating to the button.
            try
            {
                if(OnModalDialogResult != null)
                {
                    OnModalDialogResult(this, in_ResultType);
                }
            }
            catch(Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        // Called when the opening animation has finished.
        public virtual void OnOpenAnimationEnded()
        {
            try
            {
                if (OnModalDialogOpened != null)
                {
                    OnModalDialogOpened(this);
                }

                // Set after the event, so OnModalDialogOpened handlers still see the dialog as
                // unclosable; if one of them throws, Escape stays disabled.
                m_DialogCanBeClosed = true;
                
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        // Called when the closing animation has finished.
        public virtual void OnCloseAnimationEnded()
        {
            try
            {
                // OnExit runs before subscribers are told, so subclass cleanup is finished before
                // the manager despawns the instance.
                OnExit();
                 
                if (OnModalDialogClosed != null)
                {
                    OnModalDialogClosed(this);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        public virtual void OnCloseButtonPressed()
        {
            try
            {
                if (OnModalDialogResult != null)
                {
                    // Escape reports Cancel through the same result event as the buttons, so the
                    // manager closes the dialog the same way as for any result.
                    OnModalDialogResult(this, ModalDialogResult.Cancel);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
