/*
 * Help panel for one tower type, filled by Initialise from the unit database entry. It sets the
 * localized name, parent tower name and description, icons tinted with the tower's category color,
 * and the pollen price. It then instantiates prefab rows under three containers: stacked stats
 * entries, a horizontal row of enemy buttons for the best targets, and stacked specialty entries.
 * Back and close follow a Close-trigger-then-GoBack pattern, with exceptions routed to
 * ExceptionHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Config;
using I2.Loc;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
	public class TowerHelpMenu : MenuBaseComponent
	{
		#region INSPECTOR MEMBERS

		[SerializeField] Text m_NameLabel;
		[SerializeField] Text m_ParentTowerNameLabel;
		[SerializeField] Text m_PriceValueLabel;
		[SerializeField] Text m_Description;
		[SerializeField] Image m_PreviewImage;
		[SerializeField] Image m_Icon;
		[SerializeField] RectTransform m_StatsContainer;
		[SerializeField] RectTransform m_EnemyButtonContainer;
		[SerializeField] RectTransform m_SpecialtyContainer;
		[SerializeField] RectTransform m_SpecialtyEntryPrefab;
		[SerializeField] StatsEntryController m_StatsEntryPrefab;
		[SerializeField] EnemyHelpButton m_EnemyButtonPrefab;

		#endregion

		#region API METHODS

		public override void OnEnter()
		{
			base.OnEnter();
		}

		public override void OnExit()
		{
			base.OnExit();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		public void Initialise(UnitManager.UnitType in_UnitType)
		{
			FriendlyUnitAttributeContainer towerAttributes = GameParams.unitDB.GetFriendlyUnitData(in_UnitType);
			// An unknown unit type leaves the panel untouched, with no labels or rows filled.
			if (towerAttributes != null)
			{
				TowerCategoryData categoryData = GameParams.globalParameters.GetTowerCategoryData(towerAttributes.category);

				m_NameLabel.text = LocalizationManager.GetTermTranslation(towerAttributes.title);
				m_NameLabel.color = categoryData.color;

				// Towers with a baseUnit show its title; otherwise the parent-name label is
				// hidden.
				if (towerAttributes.baseUnit != null)
				{
					m_ParentTowerNameLabel.text = LocalizationManager.GetTermTranslation(towerAttributes.baseUnit.title);
				}
				else
				{
					m_ParentTowerNameLabel.gameObject.SetActive(false);
				}
				
				m_Description.text = LocalizationManager.GetTermTranslation(towerAttributes.metaData.description);
				m_Icon.sprite = towerAttributes.hexMenuIcon;
				m_Icon.color = categoryData.color;
				m_PreviewImage.sprite = towerAttributes.icon;
				// F0 rounds the pollen price to a whole number; for example, 12.6 shows as 13.
				m_PriceValueLabel.text = towerAttributes.price.pollen.ToString("F0");

				// Stats rows stack downward 70 units apart: y = 0, -70, -140 and so on.
				float offsetY = 0.0f;
				for (int i = 0; i < towerAttributes.metaData.attributes.Length; ++i)
				{
					StatsEntryController stat = Instantiate(m_StatsEntryPrefab);
					stat.transform.SetParent(m_StatsContainer);
					stat.transform.localScale = Vector3.one;
					stat.transform.localPosition = new Vector3(0.0f, offsetY, 0.0f);
					stat.Initialise(towerAttributes.metaData.attributes[i]);
					offsetY -= 70.0f;
				}

				// The first enemy button's center sits half a button width in, and each next one
				// moves a full width plus 10; with width 80 the centers are at 40, 130 and 220.
				float offsetX = m_EnemyButtonPrefab.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
				float stepX = m_EnemyButtonPrefab.GetComponent<RectTransform>().sizeDelta.x; 
				for (int i = 0; i < towerAttributes.metaData.bestTargets.Length; ++i)
				{
					EnemyHelpButton button = Instantiate(m_EnemyButtonPrefab);
					button.Initialise(towerAttributes.metaData.bestTargets[i]);
					button.transform.SetParent(m_EnemyButtonContainer);
					button.transform.localScale = Vector3.one;
					button.transform.localPosition = new Vector3(offsetX, 0.0f, 0.0f);
					offsetX += stepX + 10.0f;
				}

				// With no specialties, the whole container is hidden instead of being left empty.
				if (towerAttributes.metaData.specialties.Length > 0)
				{
					offsetY = 0.0f;
					for (int i = 0; i < towerAttributes.metaData.specialties.Length; ++i)
					{
						RectTransform specialtyEntry = Instantiate(m_SpecialtyEntryPrefab);
						specialtyEntry.SetParent(m_SpecialtyContainer);
						specialtyEntry.localScale = Vector3.one;
						specialtyEntry.localPosition = new Vector3(0.0f, offsetY, 0.0f);
						string loca = string.Empty;
						// Maps each specialty to its localization term; DecloakEnemy uses the
						// ShowHiddenEnemy term.
						switch (towerAttributes.metaData.specialties[i])
						{
						case TowerMetaData.SpecialtyType.BoostDamage:
							loca = "Tower/Specialty/BoostDamage";
							break;
						case TowerMetaData.SpecialtyType.BoostRange:
							loca = "Tower/Specialty/BoostRange";
							break;
						case TowerMetaData.SpecialtyType.BurnArmor:
							loca = "Tower/Specialty/BurnArmor";
							break;
						case TowerMetaData.SpecialtyType.DecloakEnemy:
							loca = "Tower/Specialty/ShowHiddenEnemy";
							break;
						case TowerMetaData.SpecialtyType.PoisonEnemy:
							loca = "Tower/Specialty/PoisonEnemy";
							break;
						case TowerMetaData.SpecialtyType.SlowDownEnemy:
							loca = "Tower/Specialty/SlowDownEnemy";
							break;
						}

						specialtyEntry.GetComponentInChildren<Text>().text = LocalizationManager.GetTermTranslation(loca);

						// Specialty rows stack 50 units apart, closer than the 70 used for stats.
						offsetY -= 50.0f;
					}
				}
				else
				{
					m_SpecialtyContainer.gameObject.SetActive(false);
				}
			}
        }

        /// <summary>
        /// Only fires the animator trigger; GoBack happens in OnCloseAnimationFinished.
        /// </summary>
        public void OnBackPressed()
		{
            try
            {
			    GetComponent<Animator>().SetTrigger("Close");
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
		}

		public void OnCloseAnimationFinished()
		{
			try
			{
				MenuManager.Instance().GoBack();
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		#endregion
	}
}
