/*
 * Enums for script sequences: where a bee is moved, and which player interaction a step names,
 * ranging from bee moves and hex menus to camera gestures and starting a wave.
 */
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
	public enum BeeMovementType{
		None,
		Tower,
		Cage,
		Hextile,
		OutOfTower
	}
	
	public enum InteractionType{
		MoveBee,
		OpenTowerHexmenu,
		OpenHiveHexmenu,
		OpenBuildHexmenu,
		BuildTower,
		CloseHexMenu,
		BuildBee,
		UpdateTower,
		UpgradeTower,
		ScorpionButton,
		SellButton,
		DungBeetleButton,
		BlackNinjaWaspButton,
		CameraDrag,
		CameraZoom,
		CloseTowerUpgradeMenu,
		UnlockTowerUpgrade,
		SkipResearch,
		StartWave,
		MoveMarkedBee,
	}
}
