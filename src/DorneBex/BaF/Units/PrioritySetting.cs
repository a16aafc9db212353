/*
 * Serializable list of targeting criteria, ordered from most to least important, which
 * PriorityGenerator turns into one score per entry and PriorityHeap compares in that order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.BaF.Units {
    [System.Serializable]
    public class PrioritySetting {
        public enum PriorityEnum {
            Slowest,
            Fastest,
            Armored,
            LowestHealth,
            HighestHealth,
            Cloaked,
            Healed,
            WatchTowerMarked,
            MaxHealth,
            MaxArmor,
            MaxHealthArmor,
            LowestHealthArmor,
            NotFired,
            NotPoisoned,
            HighestHealtArmor
        }

        [System.Serializable]
        public class PrioritySettingItem {
            public PriorityEnum priorityEnum;
        }


        [SerializeField]
        public List<PriorityEnum> m_Settings;
    }
}
