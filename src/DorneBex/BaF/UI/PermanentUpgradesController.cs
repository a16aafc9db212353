using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Units;
using DorneBex.BaF.Util;
using DorneBex.Utils;
using I2.Loc;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Controls the permanent upgrades UI
    /// </summary>
    public class PermanentUpgradesController : MonoBehaviour
    {
        [SerializeField]
        private List<PermanentUpgradeType> m_UpgradeTypes;
        [SerializeField]
        private float m_Margin = 1.0f;
        [SerializeField]
        private ScrollRect m_ScrollRect;
        [SerializeField]
        private RectTransform m_ScrollListRoot;
        [SerializeField]
        private PermanentUpgradeItemController m_PermanentUpgradeItemPrefab;


        private float m_TargetScrollPos;
        private bool m_IsInitialised = false;
        private float m_ButtonWidth;



        private void OnEnable()
        {
            //These two are not implemented. Hide from UI.
            m_UpgradeTypes.Remove(PermanentUpgradeType.ResearchSpeed);
            m_UpgradeTypes.Remove(PermanentUpgradeType.HoneyDewRegeneration);

            if (!m_IsInitialised)
            {
                SetWidth();
                CreateUpgradeGroups();
                m_ScrollRect.horizontalNormalizedPosition = 0.0f;
                m_IsInitialised = true;
            }

            m_ScrollRect.horizontalNormalizedPosition = m_TargetScrollPos;
        }



        private void OnDisable()
        {
            //Store Scroll Position
            m_TargetScrollPos = m_ScrollRect.horizontalNormalizedPosition;
        }



        private void Update()
        {
        }



        /// <summary>
        /// Set dynamic width of scroll area, depending on the number of buttons
        /// </summary>
        private void SetWidth()
        {
            m_ButtonWidth = m_PermanentUpgradeItemPrefab.GetComponent<RectTransform>().rect.width + m_Margin;
            float width = m_ButtonWidth * m_UpgradeTypes.Count + m_Margin;
            m_ScrollListRoot.sizeDelta = new Vector2(width, m_ScrollListRoot.sizeDelta.y);
            m_ScrollListRoot.localPosition = new Vector3(0f, 0f, 0f);
        }



        /// <summary>
        /// Determines if the tower of the given unit type has been unlocked.
        /// </summary>
        /// <param name="in_UnitType">type of unit</param>
        /// <returns>true if unlocked, otherwise false</returns>
        public bool IsUpgradeUnlocked(UnitManager.UnitType in_UnitType)
        {
            return PersistenceManager.IsTowerUnlocked(GameParams.unitDB.GetFriendlyUnitData(in_UnitType).baseUnit.unitType);
        }



        //Create groups for all upgrades, placed side by side in list order.
        private void CreateUpgradeGroups()
        {
            for (int i = 0; i < m_UpgradeTypes.Count; i++)
            {
                CreateUpgradeGroup(i, m_UpgradeTypes[i], (i == m_UpgradeTypes.Count - 1));
            }
        }



        private void CreateUpgradeGroup(int in_Position, PermanentUpgradeType in_UpgradeType, bool in_LastInList)
        {
            //Create permanent upgrade described by this group
            PermanentUpgradeItemController permanentUpgradeItem = Instantiate(m_PermanentUpgradeItemPrefab);
            permanentUpgradeItem.transform.SetParent(m_ScrollListRoot);
            permanentUpgradeItem.transform.localPosition = new Vector3(m_Margin + in_Position * m_ButtonWidth + m_ButtonWidth / 2, 0, 0);
            permanentUpgradeItem.transform.localScale = Vector3.one;
            permanentUpgradeItem.Initialise(in_UpgradeType);
        }
    }
}
