/*
 * Hex-menu help button for one tower type. When enabled, it finds its icon and background child
 * images and styles itself from the unit database; when clicked, it opens the tower help menu for
 * that type. A tower counts as unlocked by its own flag, or, for an upgrade, by its base tower's
 * flag. A locked button gets a lock icon and fixed colours, is made non-interactable, and has its
 * animator sent to Disabled.
 */
using UnityEngine;
using UnityEngine.UI;

using DorneBex.BaF.Audio;

using DorneBex.BaF.Units;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;


namespace DorneBex.BaF.UI
{
	public class TowerHelpButton : UnitHelpButton 
	{
		private Image          m_Background;
		[SerializeField]
		private Sprite         m_TowerLockedIcon;
		[SerializeField]
		private Image          m_ArrowImage;

		private bool           m_TowerUnlocked;


		protected override void OnEnabled() 
		{
			base.OnEnabled ();

			// These lookups by child name must run before Initialise, which writes to both images,
			// so the children must keep these names.
			m_Icon = transform.FindChild ("TowerIcon").GetComponent<Image> ();
			m_Background = transform.FindChild ("Background").GetComponent<Image> ();

			Initialise (m_UnitType);
		}

		protected override void HandleClick() 
		{
			base.HandleClick();

			Debug.Log ("Tower Button clicked: " + m_UnitType.ToString ());
		
			TowerHelpMenu towerHelpMenu = MenuManager.Instance ().OpenMenu (MenuID.TowerHelp) as TowerHelpMenu;
			if (towerHelpMenu != null)
			{
				towerHelpMenu.Initialise (m_UnitType);
			}
		}

		public override void Initialise(UnitManager.UnitType in_UnitType)
		{
			base.Initialise (in_UnitType);

			if (in_UnitType != UnitManager.UnitType.None)
			{
				m_UnitType = in_UnitType;

				FriendlyUnitAttributeContainer 	attributes = GameParams.unitDB.GetFriendlyUnitData (m_UnitType);

				if (attributes != null)
				{
					// An upgrade has a baseUnit and takes its base tower's unlock state; a base
					// tower uses its own.
					m_TowerUnlocked = (attributes.baseUnit == null && PersistenceManager.IsTowerUnlocked(m_UnitType)) ||
					                   (attributes.baseUnit != null && PersistenceManager.IsTowerUnlocked(attributes.baseUnit.unitType));

					TowerCategoryData   categoryData = GameParams.globalParameters.GetTowerCategoryData(attributes.category);

					m_Background.color = categoryData.hexButtonColor;
					m_Icon.color = categoryData.iconColor;

					if (m_TowerUnlocked)
					{
						m_Icon.sprite = attributes.hexMenuIcon;
						m_Background.color = categoryData.hexButtonColor;
						m_Icon.color = categoryData.iconColor;
					}
					else
					{
						// The locked look ignores the tower's category: a pale yellow background
						// and an opaque black icon.
						m_Background.color = new Color(1.0f, 0.96f, 0.625f);
						m_Icon.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);

						m_Icon.sprite = m_TowerLockedIcon;
						// A non-interactable Button raises no onClick, so HandleClick cannot open
						// help for a locked tower.
						this.GetComponent<Button>().interactable = false;
						this.GetComponent<Animator>().SetTrigger("Disabled");

						if (m_ArrowImage != null)
						{
							m_ArrowImage.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
						}
					}
				}
			}
		}
	}
}
