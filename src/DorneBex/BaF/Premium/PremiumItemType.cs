/*
 * Premium item kinds: None is -1, Key through PermanentUpgrade are 0 to 4, and LevelPackage1 is
 * 20.
 */
namespace DorneBex.BaF.Premium{
  public enum PremiumItemType{
    None    = -1,
    Key     = 0,
    DungBeetleBall,
    BlackNinjaWasp,
    TowerUpgrade,
    PermanentUpgrade,

    LevelPackage1           = 20
  }
}
