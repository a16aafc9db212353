/*
 * Kinds of modal dialog: generic messages, confirmations for purchases, unlocks, skipped time and
 * destroyed towers, and dialogs for cages, research, privacy and rating.
 */
namespace DorneBex.BaF.UI{
  /// <summary>
  /// different dialog types
  /// </summary>
  public enum ModalDialogType{
    Generic,
    OpenCage,
    ItemPurchaseConfirmation,
    DestroyTower,
    UnlockUpgradeConfirmation,
    SkipTimeConfirmation,
    ResearchCompleted,
    UnlockPermanentUpgradeConfirmation,
    GenericUnlockConfirmation,
    PrivacyPolicy,
    RateBeefense
  }
}
