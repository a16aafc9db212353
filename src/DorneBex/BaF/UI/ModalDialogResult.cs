/*
 * Answers a modal dialog can return, including Cancel and Later besides Ok, Yes and No.
 */
namespace DorneBex.BaF.UI
	{
	  /// <summary>
	  /// enum used for the dialog result
	  /// </summary>
	  public enum ModalDialogResult
	  {
	    Ok,
	    Yes,
	    No,
	    Cancel,
	    Later
	  }
	}
