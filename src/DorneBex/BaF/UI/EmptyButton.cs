using UnityEngine;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;
using DorneBex.Utils;


namespace DorneBex.BaF.UI {
    public class EmptyButton : HexMenuButton {
		public EmptyButton() {
		}
        
        public override bool Initialise() {
            return base.Initialise();
        }

        
		/// <summary>
		/// Custom action to perform on execution.
		/// </summary>
		public override void Execute() {
            base.Execute();
		}
        
        
        /// <summary>
		/// Check requirements.
		/// </summary>
		public override bool RequirementsMet() {
			return true;
		}
    }
}
