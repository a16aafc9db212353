/*
 * Keeps one global manager that builds dialogs from inspector prefabs, queues them inactive, and
 * shows them one at a time under its own canvas. Each Update shows the next queued dialog only
 * when none is active, places the shared background and the dialog on top, and pauses the game.
 * Any result, or the static Close, starts the closing animation and lifts the pause. When the
 * closing animation finishes, the dialog is despawned and the next one can show; the background is
 * reused while dialogs remain queued.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;


using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;

using DorneBex.BaF.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.Audio;

using System.Linq;
namespace DorneBex.BaF.UI
{
    // Set a prefab to be associated with a button config type.
    // This makes it easy to modify the prefab for changing the layout of the buttons.
    [Serializable]
    public class ButtonConfig
    {
        /// <summary>
        /// Lookups take the first entry whose type matches, so later duplicates of a type are
        /// ignored.
        /// </summary>
        public ButtonConfigType type;
        public RectTransform prefab;
    }

    // Manages the creation and queuing of the dialogs 
    public class ModalDialogManager : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_ModalBackgroundPrefab;

        /// <summary>
        /// Searched in order by each prefab's own serialized dialogType; the first match is used.
        /// </summary>
        [SerializeField]
        private ModalDialog[] m_DialogPrefabs;

        // Mappings from button config type to the transform that 
        // contains the buttons that are to be instantiated. 
        [SerializeField]
        private ButtonConfig[] m_ButtonConfigs;

        /// <summary>
        /// Non-null from activation until the closed callback; while it is set, no queued dialog is
        /// shown.
        /// </summary>
        private ModalDialog m_ActiveModalDialog;
        /// <summary>
        /// Shared by consecutive dialogs: created by the first dialog that wants a background, and
        /// despawned once a dialog closes with the queue empty.
        /// </summary>
        private RectTransform m_ModalBackgroundInstance;

        /// <summary>
        /// Created but inactive dialogs, in creation order, waiting for the active slot.
        /// </summary>
        private Queue<ModalDialog> m_ModalDialogQueue = new Queue<ModalDialog>();

        private float m_OriginalTimeScale = 1.0f; 

        // To prevent the creation of other dialog managers.
        private static ModalDialogManager g_Instance = null;

        private void Awake()
        {
            if (g_Instance == null)
            {
                g_Instance = this;

                // To ensure that the modal dialogs always appear in front. 
                GetComponent<Canvas>().overrideSorting = false;
                GetComponent<Canvas>().overrideSorting = true; 
            }
            else
            {
                // A second manager stays disabled so its Update never shows dialogs; the static
                // methods keep using the first instance.
                enabled = false;
            }
        }

        private void Update()
        {
            ActivateQueuedDialogs();
        }

        #region Public static methods

        /// <summary>
        /// Every static entry point goes through g_Instance, so calling one before any manager's
        /// Awake throws a NullReferenceException. Returns the dialog still inactive and queued, so
        /// the caller can configure it before it appears; returns null if no prefab matches.
        /// </summary>
        public static ModalDialog Create(
            ModalDialog.DelegateModalDialogResult in_ResultCallback = null,
            ButtonConfigType in_ButtonConfigType = ButtonConfigType.None,
            string in_Message = "")
        {
            return g_Instance.Create_(ModalDialogType.Generic, in_ResultCallback, in_ButtonConfigType, in_Message);
        }

        public static ModalDialog Create(
            ModalDialogType in_DialogType,
            ModalDialog.DelegateModalDialogResult in_ResultCallback = null,
            ButtonConfigType in_ButtonConfigType = ButtonConfigType.None,
            string in_Message = "")
        {
            return g_Instance.Create_(in_DialogType, in_ResultCallback, in_ButtonConfigType, in_Message);
        }

        // This allows you to use a custom dialog prefab, 
        // instead of one of the prefabs previously set-up in the inspector. 
        // It is not recommended to use this too often, as the benefits of authoring 
        // the dialogs in the unity editor will be lost.
        public static ModalDialog Create(
            ModalDialog in_DialogPrefab, 
            ModalDialog.DelegateModalDialogResult in_ResultCallback = null,
            ButtonConfigType in_ButtonConfigType = ButtonConfigType.None,
            string in_Message = "")
        {
            // A custom prefab keeps its own serialized dialogType; only the type-based overloads
            // overwrite it.
            return g_Instance.CreateGeneric_<ModalDialog>(in_DialogPrefab, in_ResultCallback, in_ButtonConfigType, in_Message);
        }

        public static void Close()
        {
            g_Instance.Close_();
        }

        /// <summary>
        /// Stays true until the closing animation has finished, not just until Close is called.
        /// </summary>
        public static bool IsDialogActive()
        {
            return g_Instance.m_ActiveModalDialog != null;
        }
        #endregion 
        #region Public static helper methods
        public static RectTransform GetButtonConfigPrefab(ButtonConfigType in_ButtonConfigType)
        {
            return g_Instance.GetButtonConfigPrefab_(in_ButtonConfigType);
        }
        #endregion

        private ModalDialog Create_(
            ModalDialogType in_DialogType,
            ModalDialog.DelegateModalDialogResult in_ResultCallback = null,
            ButtonConfigType in_ButtonConfigType = ButtonConfigType.None,
            string in_Message = "")
        {
            // If the type has no prefab, CreateGeneric_ returns null and nothing is queued.
            var dialog = CreateGeneric_<ModalDialog>(GetDialogPrefab(in_DialogType), in_ResultCallback, in_ButtonConfigType, in_Message);
            if (dialog != null)
                dialog.dialogType = in_DialogType;
             
            return dialog;
        }

        private T CreateGeneric_<T>(
            T in_DialogPrefab,
            ModalDialog.DelegateModalDialogResult in_ResultCallback = null,
            ButtonConfigType in_ButtonConfigType = ButtonConfigType.None,
            string in_Message = "") where T : ModalDialog
        {
            if (in_DialogPrefab != null)
            {
                var newDialog = Instantiate(in_DialogPrefab);
                if (newDialog != null)
                {
                    // An empty message keeps the text already set on the prefab's label.
                    if (in_Message != string.Empty)
                    {
                        newDialog.message = in_Message;
                    }

                    if (in_ResultCallback != null)
                    {
                        // Added before the manager's own handler, so the caller's callback runs
                        // first when a result is raised.
                        newDialog.OnModalDialogResult += in_ResultCallback;
                    }

                    if(in_ButtonConfigType != ButtonConfigType.None)
                    {
                        newDialog.CreateButtons(in_ButtonConfigType);
                    }

                    // Auto attach to the result handler so that we can remove the instance when finished.
                    newDialog.OnModalDialogResult -= OnModalDialogResult;
                    // Removing first guarantees a single manager subscription, so one result
                    // closes the dialog once.
                    newDialog.OnModalDialogResult += OnModalDialogResult;

                    // Deactivated before its first frame, so Start (and with it Initialise and
                    // OnEnter) waits until the dialog is dequeued and shown.
                    newDialog.gameObject.SetActive(false);
                    m_ModalDialogQueue.Enqueue(newDialog);

                    return newDialog;
                }
                else
                {
                    Debug.LogError("Modal dialog creation failed!"); 
                }
            }
            return null; 
        }

        private void ActivateQueuedDialogs()
        {
            // At most one dialog is shown at a time; the rest wait until OnActiveDialogClosed
            // clears the active slot.
            if (m_ActiveModalDialog == null && m_ModalDialogQueue.Count > 0)
            {
                m_ActiveModalDialog = m_ModalDialogQueue.Dequeue();
                m_ActiveModalDialog.gameObject.SetActive(true);

                if (m_ActiveModalDialog.hasModalBackground)
                {
                    if (m_ModalBackgroundInstance == null)
                    {
                        m_ModalBackgroundInstance = Instantiate(m_ModalBackgroundPrefab);
                        AddOnTop(m_ModalBackgroundInstance);
                    }

                    // Auto-close the modal when the background is pressed. 
                    m_ModalBackgroundInstance.GetComponent<ModalDialogButton>().listener = m_ActiveModalDialog;
                }

                // Runs after the background is added, so the dialog is the last sibling and draws
                // above it; a reused background keeps its place beneath.
                AddOnTop(m_ActiveModalDialog.GetComponent<RectTransform>());

                AudioManager.PlaySound(SoundType.UI_DialogOpen, false, 1f);

                m_OriginalTimeScale = Time.timeScale;
                // Each activation enables the ModalDialog pause type and Close_ disables it, so
                // the pause follows the shown dialog rather than the queue.
                PauseManager.SetPauseEnabled(PauseManager.PauseType.ModalDialog, true, false); 
            }
        }

        /// <summary>
        /// Parents a UI element to the manager and makes it the last sibling, which draws it above
        /// earlier siblings. It then resets local position and scale and copies the manager's
        /// sizeDelta onto the element.
        /// </summary>
        private void AddOnTop(RectTransform in_UIElement)
        {
            in_UIElement.SetParent(transform);
            in_UIElement.SetAsLastSibling();
            in_UIElement.localPosition = Vector3.zero;
            in_UIElement.localScale = Vector3.one;

            in_UIElement.GetComponent<RectTransform>().sizeDelta = new Vector2(
                GetComponent<RectTransform>().sizeDelta.x,
                GetComponent<RectTransform>().sizeDelta.y
            );
        }

        private void Close_()
        {
            if (m_ActiveModalDialog != null)
            {
                // Detaching the background stops presses on it from raising further results for a
                // dialog that is already closing.
                if (m_ModalBackgroundInstance != null)
                {
                    m_ModalBackgroundInstance.GetComponent<ModalDialogButton>().listener = null;
                }

                // The dialog stays active and in m_ActiveModalDialog while it animates out; the
                // slot is freed only in OnActiveDialogClosed.
                m_ActiveModalDialog.Close();

                m_ActiveModalDialog.OnModalDialogClosed -= OnActiveDialogClosed;
                // Subscribed here rather than at creation, and deduplicated, because Close_ can
                // run more than once for the same dialog.
                m_ActiveModalDialog.OnModalDialogClosed += OnActiveDialogClosed;

                PauseManager.SetPauseEnabled(PauseManager.PauseType.ModalDialog, false, false); 
            }

            // Hide the modal background if there are no more modals queued. 
            if (m_ModalBackgroundInstance != null && m_ModalDialogQueue.Count == 0)
            {
                // Only the fade is triggered here; the instance itself is despawned in
                // OnActiveDialogClosed.
                m_ModalBackgroundInstance.GetComponent<Animator>().SetTrigger("FadeOut");
            }
        }

        /// <summary>
        /// Linear search that returns the first matching prefab, or null, in which case
        /// CreateButtons adds nothing.
        /// </summary>
        private RectTransform GetButtonConfigPrefab_(ButtonConfigType in_ButtonConfigType)
        {
            RectTransform prefab = null;

            foreach (ButtonConfig config in m_ButtonConfigs)
            {
                if (config.type == in_ButtonConfigType)
                {
                    prefab = config.prefab;
                    break;
                }
            }

            return prefab;
        }

        private ModalDialog GetDialogPrefab(ModalDialogType in_DialogType)
        {
            foreach (ModalDialog dialogPrefab in m_DialogPrefabs)
            {
                if (dialogPrefab.dialogType == in_DialogType)
                {
                    return dialogPrefab; 
                }
            }

            return null;
        }
        #region Callback handlers
        private void OnModalBackgroundPressed(ModalDialogButton in_Button, ModalDialogResult in_Result)
        {
            Close_();
        }

        /// <summary>
        /// Every result, whatever its type, closes the active dialog; what the result means is left
        /// to the caller's callback.
        /// </summary>
        private void OnModalDialogResult(ModalDialog in_Dialog, ModalDialogResult in_ResultType)
        {
            try
            {
                Close_();
            }
            catch(Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnActiveDialogClosed(ModalDialog in_Dialog)
        {
            try
            {
                // If the closed dialog is our active dialog, despawn it and make it inactive.
                if (in_Dialog == m_ActiveModalDialog)
                {
                    if (m_ActiveModalDialog != null)
                    { 
                        m_ActiveModalDialog.OnModalDialogClosed -= OnActiveDialogClosed;
                        m_ActiveModalDialog.OnModalDialogResult -= OnModalDialogResult;

                        ObjectPool.Despawn(m_ActiveModalDialog.gameObject);
                        // Clearing the slot lets the next Update show the next queued dialog.
                        m_ActiveModalDialog = null;
                    }

                    // If dialogs are still queued, the background stays, and the next activation
                    // points its button at the new dialog.
                    if (m_ModalBackgroundInstance != null && m_ModalDialogQueue.Count == 0)
                    {
                        ObjectPool.Despawn(m_ModalBackgroundInstance.gameObject); 
                        m_ModalBackgroundInstance = null;
                    }
                }
            }
            catch(Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
        #endregion

    }
}
