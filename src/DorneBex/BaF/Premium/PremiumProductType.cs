/*
 * Honey dew package sizes from small to extra large, numbered 0 to 3.
 */
namespace DorneBex.BaF.Premium{
  public enum PremiumProductType{
    HoneyDewPackageSmall,
    HoneyDewPackageMedium,
    HoneyDewPackageLarge,
    HoneyDewPackageExtraLarge
  }
}
