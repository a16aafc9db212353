/*
 * Stores the configured premium packages, tower upgrades and permanent upgrades as
 * inspector-editable lists, and looks items up by upgrade type or id. The typed lookups use First,
 * so they throw when no entry matches, while GetResearchItem returns null instead. The array
 * properties build new arrays on each read, so changing those arrays leaves the lists unchanged.
 */
using DorneBex.BaF.Units;
using DorneBex.BaF.Premium;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DorneBex.BaF.Config
{
    [ExecuteInEditMode]
    public class PremiumItemDatabase : ScriptableObject
    {
        public List<PremiumItemPackage> m_PremiumItemPackages = new List<PremiumItemPackage>();
        public List<TowerUpgradeItem> m_TowerUpgrades = new List<TowerUpgradeItem>();
        public List<PermanentUpgradeItem> m_NonConsumables = new List<PermanentUpgradeItem>();

        public TowerUpgradeItem GetTowerUpgradeItem(UnitManager.UnitType in_UpgradeType)
        {
            // First throws InvalidOperationException if no upgrade has this type; if several do,
            // the earliest one in the list is returned.
            return (from s in m_TowerUpgrades where s.upgradeType == in_UpgradeType select s)
            .First();
        }

        public PermanentUpgradeItem GetPermanentUpgradeItem(PermanentUpgradeType in_UpgradeType)
        {
            // None is answered with null before the search, so it never reaches First.
            if (in_UpgradeType == PermanentUpgradeType.None)
            {
                return null; 
            }
            return (from s in m_NonConsumables where s.upgradeType == in_UpgradeType select s)
            .First();
        }

        public ResearchItem GetResearchItem(string in_ID)
        {
            // Tower upgrades are searched before permanent upgrades, so if both lists share an id,
            // the tower upgrade is returned.
            ResearchItem item = m_TowerUpgrades.FirstOrDefault(s => s.id == in_ID);
            if (item != null)
            {
                return item;
            }
            item = m_NonConsumables.FirstOrDefault(s => s.id == in_ID);
            if (item != null)
            {
                return item;
            }
            return null;
        }

        public ResearchItem[] allResearchItems
        {
            get
            {
                // Permanent upgrades fill the front of the array and tower upgrades follow them.
                // With 2 and 3 items, the tower upgrades land at indices 2 to 4.
                int max = m_NonConsumables.Count + m_TowerUpgrades.Count;
                ResearchItem[] items = new ResearchItem[max];
                // Empty lists are skipped, so both empty yields a zero-length array.
                if (m_NonConsumables.Count > 0)
                {
                    m_NonConsumables.ToArray().CopyTo(items, 0);
                }
                if (m_TowerUpgrades.Count > 0)
                {
                    m_TowerUpgrades.ToArray().CopyTo(items, m_NonConsumables.Count);
                }
                return items;
            }
        }


        public ResearchItem[] nonConsumables { get { return m_NonConsumables.ToArray(); } }
        public TowerUpgradeItem[] towerUpgrades { get { return m_TowerUpgrades.ToArray(); } }
        public PremiumItemPackage[] premiumItemPackages { get { return m_PremiumItemPackages.ToArray(); } }
    }
}
