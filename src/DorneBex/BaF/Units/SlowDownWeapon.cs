/*
 * A support weapon that only forwards initialisation to SupportWeapon and shares all its area
 * behaviour.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class SlowDownWeapon : SupportWeapon
    {
        public override void Initialise (FriendlyUnitData in_UnitData, Vector3 in_Direction, Unit in_Target = null)
        {
            base.Initialise (in_UnitData, in_Direction, in_Target);
        }
    }
}
