/*
 * A dialog skip button that shows or hides its background and first-child icon images whenever the
 * script sequence reports whether skipping is possible. Clicking it asks the script sequence
 * manager to skip the current dialog. Only the images are toggled; the Button component itself
 * stays as it is.
 */
using DorneBex.BaF.ScriptSequence;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class SkipDialogButtonController : MonoBehaviour
	{
		#region Members
		
		private Button m_Button;

		private Image m_BackgroundImage;

		private Image m_IconImage;	

		#endregion

		#region Unity

		void Start ()
		{
			m_BackgroundImage 	= GetComponent<Image> ();
			// Expects the icon to be the first child of this object.
			m_IconImage		  	= transform.GetChild(0).gameObject.GetComponent<Image> ();
			m_Button 			= GetComponent<Button> ();
		}
		
		private void OnEnable()
		{
			// Removing before adding keeps the handler subscribed at most once across repeated
			// enables.
			ScriptSequence.ScriptSequence.OnScriptSequenceIsSkipable -= OnScriptSequenceSkipable;
			ScriptSequence.ScriptSequence.OnScriptSequenceIsSkipable += OnScriptSequenceSkipable;
		}
		
		private void OnDisable()
		{
			ScriptSequence.ScriptSequence.OnScriptSequenceIsSkipable -= OnScriptSequenceSkipable;
		}

		#endregion
		
		#region Callbacks
		
		public void OnButtonClicked()
		{
			// Exceptions go to the shared handler instead of escaping into the UI event call.
			try
			{
				ScriptSequence.ScriptSequenceManager.SkipDialog();
			}
			catch(System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		void OnScriptSequenceSkipable(bool in_Skipable)
		{
			try
			{
				m_BackgroundImage.enabled = in_Skipable;
				m_IconImage.enabled = in_Skipable;
			}
			catch(System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		#endregion
	}
}
