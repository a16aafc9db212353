/*
 * Detail screen for one enemy type, filled by Initialise from the unit database. It shows a
 * localized name and description, an icon and preview image, a vertical list of stat rows, a
 * horizontal row of recommended tower buttons and a list of localized specialty rows. Each row or
 * button is instantiated from a prefab and placed by explicit local position inside its container.
 * Closing works like the other help screens: back triggers the Close animation, whose end calls
 * GoBack. Initialise appends rows without removing existing ones.
 */
using DorneBex.BaF.Config;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    public class EnemyHelpMenu : MenuBaseComponent
    {
        [SerializeField]
        private Text m_NameLabel;
        [SerializeField]
        private Text m_Description;
        [SerializeField]
        private Image m_PreviewImage;
        [SerializeField]
        private Image m_Icon;
        [SerializeField]
        private RectTransform m_StatsContainer;
        [SerializeField]
        private RectTransform m_SpecialtyContainer;
        [SerializeField]
        private RectTransform m_EnemyButtonContainer;
        [SerializeField]
        private RectTransform m_SpecialtyEntryPrefab;
        [SerializeField]
        private StatsEntryController m_StatsEntryPrefab;
        [SerializeField]
        private TowerHelpButton m_TowerButtonPrefab;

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

        /// <summary>
        /// If the database returns no data for the type, nothing on the screen is changed.
        /// </summary>
        public void Initialise(UnitManager.UnitType in_UnitType)
        {
            var data = GameParams.unitDB.GetEnemyUnitData(in_UnitType);

            if(data != null)
            {
                m_NameLabel.text = I2.Loc.LocalizationManager.GetTermTranslation(data.metaData.title);
                m_Description.text = I2.Loc.LocalizationManager.GetTermTranslation(data.metaData.description);
                m_Icon.sprite = data.icon;
                m_PreviewImage.sprite = data.previewImage;

                // Running vertical offset. Each stat row sits 70 units below the previous one, so
                // the third row starts at -140.
                float y = 0;

                for(int i = 0 ; i < data.metaData.attributes.Length ; ++i)
                {
                    StatsEntryController controller = Instantiate(m_StatsEntryPrefab);
                    // After parenting, scale and position are set explicitly so the row's local
                    // layout does not depend on how the container is transformed.
                    controller.transform.SetParent(m_StatsContainer);
                    controller.transform.localScale = Vector3.one;
                    controller.transform.localPosition = new Vector3(0, y, 0);
                    controller.Initialise(data.metaData.attributes[i]);

                    y -= 70f;
                }

                // The first button is centered half a button width from the container origin, and
                // each next one is two widths further on. Example: width 100 gives x = 50, 250,
                // 450, leaving a one-width gap between buttons.
                float x = m_TowerButtonPrefab.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
                float size = m_TowerButtonPrefab.GetComponent<RectTransform>().sizeDelta.x;

                for(int i = 0 ; i < data.metaData.bestDefense.Length ; ++i)
                {
                    TowerHelpButton button = Instantiate(m_TowerButtonPrefab);
                    button.Initialise(data.metaData.bestDefense[i]);
                    button.transform.SetParent(m_EnemyButtonContainer);
                    button.transform.localScale = Vector3.one;
                    button.transform.localPosition = new Vector3(x, 0, 0);

                    x += size * 2f;
                }

                // With no specialties, the whole specialty container is hidden instead of being
                // left empty.
                if(data.metaData.specialties.Length > 0)
                {
                    // The offset is reused for specialty rows, which are spaced 60 units apart.
                    y = 0;

                    for(int i = 0 ; i < data.metaData.specialties.Length ; ++i)
                    {
                        var row = Instantiate(m_SpecialtyEntryPrefab);
                        row.SetParent(m_SpecialtyContainer);
                        row.localScale = Vector3.one;
                        row.localPosition = new Vector3(0, y, 0);

                        string term = string.Empty;

                        // Maps each specialty value to the localization term shown in its row.
                        switch(data.metaData.specialties[i])
                        {
                            case EnemyMetaData.SpecialtyType.Cloaked:
                                term = "Enemy/Specialty/Cloaked";
                                break;
                            case EnemyMetaData.SpecialtyType.Horde:
                                term = "Enemy/Specialty/Horde";
                                break;
                            case EnemyMetaData.SpecialtyType.Infection:
                                term = "Enemy/Specialty/Infection";
                                break;
                            case EnemyMetaData.SpecialtyType.NoPath:
                                term = "Enemy/Specialty/NoPath";
                                break;
                            case EnemyMetaData.SpecialtyType.Speedy:
                                term = "Enemy/Specialty/Speed";
                                break;
                            case EnemyMetaData.SpecialtyType.StealsMore:
                                term = "Enemy/Specialty/StealsMore";
                                break;
                            case EnemyMetaData.SpecialtyType.Spider:
                                term = "Enemy/Specialty/Spider";
                                break;
                        }

                        // The first Text found in the row, including on the row itself, receives
                        // the translated term.
                        row.GetComponentInChildren<Text>().text =  I2.Loc.LocalizationManager.GetTermTranslation(term);
                        y -= 60f;
                    }
                }
                else
                {
                    m_SpecialtyContainer.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A failed animator lookup or trigger is reported through the exception handler instead of
        /// propagating.
        /// </summary>
        public void OnBackPressed()
        {
            try
            {
                GetComponent<Animator>().SetTrigger("Close");
            }
            catch(System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            } 
        }

        /// <summary>
        /// Runs at the end of the Close animation and returns to the previous menu.
        /// </summary>
        public void OnCloseAnimationFinished()
        {
            try
            {
                MenuManager.Instance().GoBack();
            }
            catch(System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
