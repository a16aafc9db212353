/*
 * Extends a premium item with the time needed to unlock it.
 */
using System;
using UnityEngine;

namespace DorneBex.BaF.Config
{
    [Serializable]
    public class ResearchItem : PremiumItem
	{
        [Tooltip("The time needed to unlock this item.")]
        public int unlockTime;
	}
}
