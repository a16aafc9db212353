/*
 * A premium item that bundles an array of level files.
 */
using System;
using DorneBex.BaF.Game;
using UnityEngine;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class LevelPackage : PremiumItem
	{
		public LevelFile[] m_Levels;
	}
}
