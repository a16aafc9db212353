using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Config;

using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
	public class PurchaseBaseButton : HexMenuButton 
	{
		//---------------
		// EDITOR FIELDS
		//---------------
		[SerializeField] protected UnityEngine.UI.Text m_PriceLabel;
		protected ResourcePackage m_Price;

		//-------------
		// Properties
		//-------------
		public ResourcePackage price { 
			set 
            { 
                // set price
                m_Price = value;
                
                // update label if a price is given
                if (value != null) {
                    m_PriceLabel.text = value.pollen.ToString("F0");
                }
            }
		}
		
		
		//-------------
		// Interface
		//-------------
		public override bool Initialise()
		{
			return base.Initialise();
		}

		protected override void OnDisabled()
		{
			try
			{
				Level.OnResourcesUpdated -= OnResourcesUpdated;
				
				base.OnDisabled();
			}
			catch(System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		protected override void OnEnabled()
		{
			try
			{
				Level.OnResourcesUpdated -= OnResourcesUpdated;
				Level.OnResourcesUpdated += OnResourcesUpdated;
				
				base.OnEnabled ();
			}
			catch(System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}

		public override bool RequirementsMet()
		{
			return Level.Instance().GetResources().HasEnoughResources(m_Price);
		}

		protected void CreatePriceBlimp(Vector3 in_Position = default(Vector3))
		{
			// create pollen add number effect with appropriate sign
			Color effectColor = GameParams.globalParameters.GetHarvestParameters(FieldResource.ResourceType.Pollen).color;

			string sign = "-";
			
			int price = (int)m_Price.pollen;
			string text = sign + price.ToString();
			Vector3 position = in_Position;
			if(in_Position == default(Vector3) && parentMenu != null && parentMenu.contextObject != null)
				position = parentMenu.contextObject.transform.position;
			GUIManager.Instance().CreateBlimp(position, text, effectColor, Color.black);
		}

        /// <summary>
        /// Set the active state of this button. Sets the button interactable.
        /// </summary>
        /// <param name="in_Value">True to make this button active.</param>
        public override void SetActive(bool in_Value) 
        {
            base.SetActive(in_Value);
        }
		
        protected virtual void OnResourcesUpdated(FieldResource.ResourceType in_ResourceType, float in_NewAmount)
        {
			try
			{
				if (in_ResourceType == FieldResource.ResourceType.Pollen)
				{
					// required resources changed, check requirements and update the state of this button
					bool requirements = RequirementsMet();
                    
					SetActive(requirements);
				}
			}
			catch(System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
        }
	}
}
