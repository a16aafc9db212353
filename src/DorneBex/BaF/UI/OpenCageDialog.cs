/*
 * Cage-opening prompt. Each Initialise reads how many Key premium items the player owns and puts
 * that count into the localized remaining-lockpicks text.
 */
using UnityEngine;

using UnityEngine.UI;

using DorneBex.BaF.Config;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;

using I2.Loc;


namespace DorneBex.BaF.UI
{
	public class OpenCageDialog : ModalDialog 
	{
		[SerializeField]
		private Text         m_LockpicksLabel;

		protected override void OnEnter()
		{
			base.OnEnter ();
		}

		protected override void OnExit()
		{
			base.OnExit ();
		}

		protected override void Initialise()
		{
			base.Initialise ();

			int keys = PersistenceManager.GetPremiumItemAmount(PremiumItemType.Key);

			// The count is passed to the localized template as its first format argument.
			string text = string.Format(ScriptLocalization.ModalDlg_OpenCage.RemainingLockpicks, keys);
			m_LockpicksLabel.text = text;
		}
	}
}
