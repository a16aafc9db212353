/*
 * Declares a support weapon type with no members of its own, so all of its behavior comes from
 * SupportWeapon.
 */
using DorneBex.BaF.Config;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class DecloakWeapon : SupportWeapon
    {
        #region Attributes
        #endregion

        #region Unity callbacks
        #endregion

        #region Public methods
        #endregion

        #region Protected methods
        #endregion

        #region Properties
        #endregion
    }
}
