/*
 * Lets modal dialog buttons register with, and deregister from, the object that listens to them.
 */
using UnityEngine;

namespace DorneBex.BaF.UI
{
	public interface IModalDialogButtonListener
	{
	    void RegisterButton(ModalDialogButton in_Button);
	    void DeregisterButton(ModalDialogButton in_Button);
	}
}
