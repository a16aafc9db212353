using UnityEngine;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;


namespace DorneBex.BaF.UI {
	/// <summary>
	/// Resource refill button to be hooked up in unity. For use in conjunction with HexMenu.
	/// </summary>
	public class AddResourcesButton : PurchaseBaseButton {
		
		#region Constructors+Destructor
		#endregion
		
		#region Unity Events
		#endregion

		#region Variables
		#endregion
		
		#region Public Methods
        
        /// <summary>
		/// Check requirements.
		/// </summary>
		public override bool RequirementsMet() {	
			return true;
		}
		
		public override bool Initialise() {
            gameObject.SetActive(false);
            SetActive(true);
			return base.Initialise();
		}		
		
		/// <summary>
		/// Updates the resources.
		/// </summary>
		public override void Execute () {
            base.Execute();
			ResourceContainer resources = Level.Instance().GetResources();
			resources.SetAvailableResourceLevel(1f);
		}
		
		#endregion	

		#region Private Methods
		#endregion

		#region Delegated Methods
		#endregion
	}
}
