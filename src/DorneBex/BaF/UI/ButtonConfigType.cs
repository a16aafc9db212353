/*
 * Dialog button layouts: a single Ok, or Yes and No, with None as -1.
 */
namespace DorneBex.BaF.UI{
  public enum ButtonConfigType {
    None = -1,
    Ok,
    YesNo
  }
}
