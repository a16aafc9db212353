/*
 * Permanent upgrades with explicit, spaced numeric values; None is 0, most steps are 10, and no
 * upgrade uses 20.
 */
namespace DorneBex.BaF.Premium{
  public enum PermanentUpgradeType{

    None = 0,
    
    BeeHarvestSpeed   = 1,
    BeeMovementSpeed  = 10,
    BeeProductionSpeed    = 30,
    PollenHarvestBonus    = 40,
    GlobalNectarCapacity  = 50,
    WaterBoostDuration    = 60,
    HoneyDewRegeneration  = 70,
    ResearchSpeed         = 80,

    InitialTowerLevel = 90,
  }
}
