/*
 * Holds two serializable config records: a damage factor for one weapon type against one enemy
 * unit type, and a curve-based rule that grows a base value with level.
 */
using DorneBex.BaF.Units;
using System;
using UnityEngine;
using UnityEngine.Serialization;
using DorneBex.BaF.SFX;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.Config
{
    [Serializable]
    public class WeaponEnemyDamageFactor
    {
        public UnitManager.WeaponType weapon;
        public UnitManager.UnitType enemy;
        public float factor;
    }

    [Serializable]
    public class ParameterProgressionData
    {
        public float maxProgressionFactor;
        public AnimationCurve progressionCurve;

        public float GetValueAtLevel(int in_Level, int in_MaxLevel, float in_BaseValue)
        {
            // The level is clamped to 0..in_MaxLevel, so out-of-range levels give the end values.
            int clampedLevel = Mathf.Max(0, Mathf.Min(in_Level, in_MaxLevel));

            float levelPercent = (float)clampedLevel / (float)in_MaxLevel;
            // With base 20, maxProgressionFactor 0.5, level 5 of 10 and a curve value of 0.8 at
            // 0.5, the result is 20 + 20 * 0.5 * 0.8 = 28.
            float progressionFactor = in_BaseValue * maxProgressionFactor * progressionCurve.Evaluate(levelPercent);
            return in_BaseValue + progressionFactor;
        }
    }
}
