/*
 * Purchase button that pays the global scorpion price to start infection healing in the level. It
 * re-initialises every time it is enabled, so price and active state match current resources
 * before the base class subscribes to pollen updates.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Config;
using DorneBex.BaF.ScriptSequence;

namespace DorneBex.BaF.UI
{
	public class ScorpionButton : PurchaseBaseButton
	{
		//-------------------
		// Interface
		//-------------------

        public static bool isActivated = true;
        
		protected override void OnEnabled()
        {
            // Re-initialise whenever the menu is shown again so the button state is up to date.
            Initialise();
			
			base.OnEnabled();
        }
		
		public override bool Initialise() 
		{
            // Assigning price also writes the pollen amount to the label, and SetActive then
            // reflects whether it is affordable.
            price = GameParams.globalParameters.scorpionPrice;
            SetActive(RequirementsMet());

            return base.Initialise();
		}
		
		public override void Execute() 
		{
			if (RequirementsMet()) 
			{
				if(ValidateInteraktion(InteractionType.ScorpionButton, new InteractionData()) == false)
					return;

				base.Execute();
				Level.Instance().StartInfectionHealing();
				
				// Resources are taken after healing starts, and only once affordability and
				// interaction validation have both passed.
				Level.Instance().RemoveResources(m_Price);
				CreatePriceBlimp ();
			}
		}
		
		public override bool RequirementsMet()
		{
			return Level.Instance().GetResources().HasEnoughResources(m_Price);
		}
	}
}
