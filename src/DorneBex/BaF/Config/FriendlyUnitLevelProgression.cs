/*
 * Holds progression data for the range of influence only.
 */
using System;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class FriendlyUnitLevelProgression
	{
        public ParameterProgressionData rangeOfInfluence;
	}
}
