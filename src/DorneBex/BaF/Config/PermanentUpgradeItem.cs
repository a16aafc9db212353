/*
 * Describes a research item that grants a permanent upgrade, with per-level value, price and
 * unlock time in an array that starts with three entries.
 */
using DorneBex.BaF.Config;
using DorneBex.BaF.Premium;
using System;

namespace DorneBex.BaF.Config
{
    [Serializable]
    public class PermanentUpgradeItem : ResearchItem
	{
        public string description;
        public PermanentUpgradeType upgradeType;
        public bool isPercentage = true;
        public bool isRelative = true;

        public UpgradeLevelData[] levels = new UpgradeLevelData[3];

        [Serializable]
        public struct UpgradeLevelData
        {
            public int value;
            public int price;
            public int unlockTime;

            /// <summary>
            /// Treats value as a whole percent, so a value of 25 becomes 0.25.
            /// </summary>
            public float percentage { get { return value / 100.0f; } }
        }
	}
}
