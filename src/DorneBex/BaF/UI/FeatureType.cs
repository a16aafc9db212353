/*
 * UI features numbered mostly in tens; Research has no explicit value, so it follows Shop_Keys
 * (40) and becomes 41.
 */
using UnityEngine;

namespace DorneBex.BaF.UI{
	public enum FeatureType{
		None = 0,
		Shop = 10,
		Shop_DungBeetleBall = 20, 
		Shop_BlackNinjaWasp = 30, 
		Shop_Keys = 40 , 
		Research , 
		Research_Permanent = 60 ,
		UpgradeTowerHexButton = 70,
		
		// ScriptSequence Feature Types
		ScorpionButton = 80,
		DungBallButton = 90,
		NinjaWaspButton = 100,
		HoneyDew = 110,
		WaveIndicator = 120,
		
		LevelPackage = 130
	}
}
