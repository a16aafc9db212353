/*
 * Serializable factory placement for a LevelFile: hex position, starting level, start delay,
 * build-time factor and automatic pesticide increase.
 */
using DorneBex.BaF.Hex;
using System;
using UnityEngine;

namespace DorneBex.BaF.Game
{
    [Serializable]
    public class FactoryData
    {
        public AxialCoords position;
        public int startLevel;
        public float startDelay;
        public float buildTimeFactor = 1.0f;
        public bool automaticPesticideIncrease = true;
    }
}
