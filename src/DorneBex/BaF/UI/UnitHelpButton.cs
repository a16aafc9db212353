/*
 * Base for help buttons bound to a unit type. Enabling hooks the Button's click to HandleClick and
 * disabling unhooks it; OnEnabled, OnDisabled, Initialise and HandleClick are virtual for
 * subclasses.
 */
using UnityEngine;

using UnityEngine.UI;

using DorneBex.BaF.Units;


namespace DorneBex.BaF.UI
{
	public class UnitHelpButton : MonoBehaviour 
	{
		[SerializeField]
		protected UnitManager.UnitType  m_UnitType;
		
		protected Image                 m_Icon;


		private void OnEnable()
		{
			OnEnabled ();
		}

		private void OnDisable()
		{
			OnDisabled ();
		}

		protected virtual void OnEnabled()
		{
			// A subclass that overrides OnEnabled must call base, or clicks never reach
			// HandleClick.
			this.GetComponent<Button>().onClick.AddListener(HandleClick);
		}

		protected virtual void OnDisabled()
		{
			this.GetComponent<Button>().onClick.RemoveListener(HandleClick);
		}

		public virtual void Initialise(UnitManager.UnitType in_UnitType)
		{
		}

		protected virtual void HandleClick()
		{
		}
	}
}
