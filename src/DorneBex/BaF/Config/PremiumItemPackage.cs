/*
 * Extends a premium item with the number of items the package contains.
 */
using System;
using UnityEngine;

namespace DorneBex.BaF.Config
{
    [Serializable]
    public class PremiumItemPackage : PremiumItem
    {
        [Tooltip("The amount of items in the package.")]
        public int amount;
    }
}
