/*
 * A help-screen button for one enemy unit type. When enabled, it finds its icon and locked image
 * by child path. If the enemy is unlocked it shows the enemy's icon; if not, it makes itself
 * non-interactable and plays a Disabled animation. A click opens the enemy help menu for its type.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Units;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.UI
{
	public class EnemyHelpButton : UnitHelpButton
	{
		private GameObject m_LockedImage;



		protected override void OnEnabled()
		{
			base.OnEnabled();
			// Requires the child paths IconOutline/UnitIcon and IconOutline/LockedImage to exist,
			// since each lookup result is used without a null check.
			m_Icon = this.transform.FindChild("IconOutline").FindChild("UnitIcon").GetComponent<Image>();
			m_LockedImage = this.transform.FindChild("IconOutline").FindChild("LockedImage").gameObject;
			// Runs after the lookups so Initialise can write to m_Icon and m_LockedImage.
			Initialise(m_UnitType);
		}

		protected override void HandleClick()
		{
			base.HandleClick();
			Debug.Log("Enemy Button clicked: " + m_UnitType.ToString());

            // Open HelpEnemyMenu
            var m = MenuManager.Instance().OpenMenu(MenuID.EnemyHelp) as EnemyHelpMenu;

            // The cast gives null if the opened menu is not an EnemyHelpMenu, and then nothing is
            // initialised.
            if(m != null)
            {
                m.Initialise(m_UnitType);
            }
		}



		public override void Initialise(UnitManager.UnitType in_UnitType)
		{
			base.Initialise(in_UnitType);
			if(in_UnitType != UnitManager.UnitType.None)
			{
				m_UnitType						= in_UnitType;
				EnemyUnitAttributeContainer c 	= GameParams.unitDB.GetEnemyUnitData(m_UnitType);
				if(c != null)
				{
					if(PersistenceManager.IsEnemyUnlocked(in_UnitType))
					{
						m_Icon.sprite = c.icon;
						m_LockedImage.SetActive(false);
					}
					else
					{
						GetComponent<Button>().interactable = false;
						GetComponent<Animator>().SetTrigger("Disabled");
					}
				}
			}
		}
	}
}
