/*
 * Identifiers for the menu screens; NONE is 0 and the rest count up from 1, so inserting an entry
 * renumbers every later one.
 */
namespace DorneBex.BaF.UI{
  public enum MenuID{
    NONE = 0,
 		MainMenu,
 		Pause,
 		LoadingScreen,
 		LevelSelection,
 		Research,
 		PurchaseLockpicks,
 		Shop,
 		Settings,
    LevelEvaluation,
    Credits,
    BeeContinued,
		LevelPreview,
		PurchaseLevelPack,
 		Help,
 		TowerHelp,
 		EnemyHelp,
 		PrivacyPolicy,
    RateBeefense,
    NewResearchHint
  }
}
