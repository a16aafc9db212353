/*
 * Displays one unit-type entry in the wave preview. Setting unitType looks up the icon in the unit
 * database, setting amount writes the count label, and setting isArmored toggles the armor icon.
 * If the object carries a Button, a click opens the enemy help menu for that unit type.
 */
using UnityEngine;
using DorneBex.BaF.Units;
using UnityEngine.UI;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.UI
{
    public class WavePreviewItemController : MonoBehaviour
    {
        #region Private Attributes

        [SerializeField]
        private UnitManager.UnitType    m_UnitType = UnitManager.UnitType.None;
        [SerializeField]
        private bool                    m_IsArmored = false;

        [SerializeField]
        private Text        m_AmountLabel = null;
        [SerializeField]
        private Image       m_UnitIcon = null;
        [SerializeField]
        private Image       m_ArmorIcon = null;

        #endregion

        #region Public Properties
        public UnitManager.UnitType unitType
        {
            get
            {
                return m_UnitType;
            }
            set
            {
                m_UnitType = value;
                UpdateUnitIcon();
            }
        }

        /// <summary>
        /// The amount is write-only: it is written straight into the label and not stored.
        /// </summary>
        public int amount
        {
            set
            {
                m_AmountLabel.text = value.ToString();
            }
        }

        public bool isArmored
        {
            get
            {
                return m_IsArmored;
            }
            set
            {
                m_IsArmored = value;
                m_ArmorIcon.enabled = m_IsArmored;
            }
        }
        #endregion

        #region Class Implementation
        #region Public functions

        /// <summary>
        /// The listener is added on enable and removed on disable, so repeated enable cycles do not
        /// stack click handlers.
        /// </summary>
        void OnEnable()
        {
            if (GetComponent<Button>() != null)
            {
                GetComponent<Button>().onClick.AddListener(OnClick);
            }
        }

        void OnDisable()
        {
            if (GetComponent<Button>() != null)
            {
                GetComponent<Button>().onClick.RemoveListener(OnClick);
            }
        }

        private void UpdateUnitIcon()
        {
            EnemyUnitAttributeContainer item = GameParams.unitDB.GetEnemyUnitData(m_UnitType);
            // A type with no database entry keeps its current sprite, but the armor icon is still
            // kept in sync.
            if (item != null)
            {
                m_UnitIcon.sprite = item.icon;
            }
            m_ArmorIcon.enabled = m_IsArmored;
        }
        #endregion
        #endregion

        #region EVENTHANDLER

        public void OnClick()
        {
            EnemyHelpMenu eMenu = MenuManager.Instance().OpenMenu(MenuID.EnemyHelp) as EnemyHelpMenu;

            // The as-cast yields null when the opened menu is not an EnemyHelpMenu, and Initialise
            // is then skipped.
            if (eMenu != null)
            {
                eMenu.Initialise(m_UnitType);
            }
        }

        #endregion
    }
}
