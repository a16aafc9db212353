/*
 * Supplies texts for menus and modal dialogs: help pages, level evaluation and preview, shop and
 * purchase screens, rating prompts, research tabs and confirmation dialogs. Each member is a
 * static getter that passes a literal key under Menu/ or ModalDlg/ to ScriptLocalization.Get with
 * FixForRTL false, so every read is a fresh lookup in the current language. The ModalDlg classes
 * share one shape, a dialog name segment followed by Message and, for some, Title, and none of
 * them shows a dialog; they only return text.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Menu/PrivacyPolicy is a different term from the root PrivacyPolicy1 to PrivacyPolicy3
		/// keys, which have no category and sit directly on ScriptLocalization.
		/// </summary>
		public static class Menu
		{
			public static string PrivacyPolicy { get { return ScriptLocalization.Get("Menu/PrivacyPolicy", FixForRTL:false); } }
		}

		/// <summary>
		/// Seven lines under Menu/BeContinued; Bee1 to Bee3 and Rambee1 to Rambee4 are independent
		/// keys, so the order they are shown in is chosen by the caller, not by this class.
		/// </summary>
		public static class Menu_BeContinued
		{
			public static string Bee1 { get { return ScriptLocalization.Get("Menu/BeContinued/Bee1", FixForRTL:false); } }
			public static string Bee2 { get { return ScriptLocalization.Get("Menu/BeContinued/Bee2", FixForRTL:false); } }
			public static string Bee3 { get { return ScriptLocalization.Get("Menu/BeContinued/Bee3", FixForRTL:false); } }
			public static string Rambee1 { get { return ScriptLocalization.Get("Menu/BeContinued/Rambee1", FixForRTL:false); } }
			public static string Rambee2 { get { return ScriptLocalization.Get("Menu/BeContinued/Rambee2", FixForRTL:false); } }
			public static string Rambee3 { get { return ScriptLocalization.Get("Menu/BeContinued/Rambee3", FixForRTL:false); } }
			public static string Rambee4 { get { return ScriptLocalization.Get("Menu/BeContinued/Rambee4", FixForRTL:false); } }
		}

		/// <summary>
		/// Keys here have two segments after Menu, such as Menu/Help/Price, while the Enemies, Game
		/// and Towers classes below add a page segment before Title.
		/// </summary>
		public static class Menu_Help
		{
			public static string BestDefense { get { return ScriptLocalization.Get("Menu/Help/BestDefense", FixForRTL:false); } }
			public static string EffectiveAgainst { get { return ScriptLocalization.Get("Menu/Help/EffectiveAgainst", FixForRTL:false); } }
			public static string Price { get { return ScriptLocalization.Get("Menu/Help/Price", FixForRTL:false); } }
			public static string Specialty { get { return ScriptLocalization.Get("Menu/Help/Specialty", FixForRTL:false); } }
		}

		/// <summary>
		/// Worked mapping: Title reads Menu/Help/Enemies/Title; Menu_Help_Game and Menu_Help_Towers
		/// differ only in that middle segment.
		/// </summary>
		public static class Menu_Help_Enemies
		{
			public static string Title { get { return ScriptLocalization.Get("Menu/Help/Enemies/Title", FixForRTL:false); } }
		}

		public static class Menu_Help_Game
		{
			public static string Title { get { return ScriptLocalization.Get("Menu/Help/Game/Title", FixForRTL:false); } }
		}

		public static class Menu_Help_Towers
		{
			public static string Title { get { return ScriptLocalization.Get("Menu/Help/Towers/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// NeedMore and TryAgain sit directly under Menu/LevelEvaluation; the Defeat and Victory
		/// headings are one level deeper and so get their own class.
		/// </summary>
		public static class Menu_LevelEvaluation
		{
			public static string NeedMore { get { return ScriptLocalization.Get("Menu/LevelEvaluation/NeedMore", FixForRTL:false); } }
			public static string TryAgain { get { return ScriptLocalization.Get("Menu/LevelEvaluation/TryAgain", FixForRTL:false); } }
		}

		/// <summary>
		/// Defeat reads Menu/LevelEvaluation/Title/Defeat and Victory the matching Victory key; the
		/// class only returns text, so choosing between them is left to the caller.
		/// </summary>
		public static class Menu_LevelEvaluation_Title
		{
			public static string Defeat { get { return ScriptLocalization.Get("Menu/LevelEvaluation/Title/Defeat", FixForRTL:false); } }
			public static string Victory { get { return ScriptLocalization.Get("Menu/LevelEvaluation/Title/Victory", FixForRTL:false); } }
		}

		/// <summary>
		/// RegenerationCountdown and Regenerated are separate terms; a caller showing one state
		/// reads only that property and triggers only that lookup.
		/// </summary>
		public static class Menu_LevelPreview
		{
			public static string CollectHoneyCombs { get { return ScriptLocalization.Get("Menu/LevelPreview/CollectHoneyCombs", FixForRTL:false); } }
			public static string Regenerated { get { return ScriptLocalization.Get("Menu/LevelPreview/Regenerated", FixForRTL:false); } }
			public static string RegenerationCountdown { get { return ScriptLocalization.Get("Menu/LevelPreview/RegenerationCountdown", FixForRTL:false); } }
		}

		/// <summary>
		/// Message1 and Message2 are two terms fetched by two calls; any joining of them happens
		/// outside this class.
		/// </summary>
		public static class Menu_PurchaseLevelPack
		{
			public static string Message1 { get { return ScriptLocalization.Get("Menu/PurchaseLevelPack/Message1", FixForRTL:false); } }
			public static string Message2 { get { return ScriptLocalization.Get("Menu/PurchaseLevelPack/Message2", FixForRTL:false); } }
		}

		/// <summary>
		/// Menu/PurchaseLockpicks terms are separate from ModalDlg/BuyLockpicks,
		/// ModalDlg/OpenCage/RemainingLockpicks and ModalDlg/OutOfLockpicks, even though all of
		/// these keys name lockpicks.
		/// </summary>
		public static class Menu_PurchaseLockpicks
		{
			public static string Pack { get { return ScriptLocalization.Get("Menu/PurchaseLockpicks/Pack", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Menu/PurchaseLockpicks/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Keys use the category segment RateBeeFense exactly as the class name does; the five
		/// members are independent terms.
		/// </summary>
		public static class Menu_RateBeeFense
		{
			public static string Enjoying { get { return ScriptLocalization.Get("Menu/RateBeeFense/Enjoying", FixForRTL:false); } }
			public static string Rate { get { return ScriptLocalization.Get("Menu/RateBeeFense/Rate", FixForRTL:false); } }
			public static string Receive { get { return ScriptLocalization.Get("Menu/RateBeeFense/Receive", FixForRTL:false); } }
			public static string RewardMessage { get { return ScriptLocalization.Get("Menu/RateBeeFense/RewardMessage", FixForRTL:false); } }
			public static string ThankYou { get { return ScriptLocalization.Get("Menu/RateBeeFense/ThankYou", FixForRTL:false); } }
		}

		/// <summary>
		/// Menu/Research/PermanentUpgrades is not the same term as NewTechHint/PermanentUpgrades,
		/// and neither lies in the PermanentUgrades category of upgrade names.
		/// </summary>
		public static class Menu_Research
		{
			public static string PermanentUpgrades { get { return ScriptLocalization.Get("Menu/Research/PermanentUpgrades", FixForRTL:false); } }
			public static string TowerUpgrades { get { return ScriptLocalization.Get("Menu/Research/TowerUpgrades", FixForRTL:false); } }
		}

		/// <summary>
		/// Four items have a ShortTitle key beside a Title key, for example HoneyDewShortTitle and
		/// HoneyDewTitle; each is a separate term, so short and long captions are translated
		/// independently. LevelPackages, OnlineMessage and Units have no such pair.
		/// </summary>
		public static class Menu_Shop
		{
			public static string BlackNinjaWaspShortTitle { get { return ScriptLocalization.Get("Menu/Shop/BlackNinjaWaspShortTitle", FixForRTL:false); } }
			public static string BlackNinjaWaspTitle { get { return ScriptLocalization.Get("Menu/Shop/BlackNinjaWaspTitle", FixForRTL:false); } }
			public static string DungBeetleBallShortTitle { get { return ScriptLocalization.Get("Menu/Shop/DungBeetleBallShortTitle", FixForRTL:false); } }
			public static string DungBeetleBallTitle { get { return ScriptLocalization.Get("Menu/Shop/DungBeetleBallTitle", FixForRTL:false); } }
			public static string HoneyDewShortTitle { get { return ScriptLocalization.Get("Menu/Shop/HoneyDewShortTitle", FixForRTL:false); } }
			public static string HoneyDewTitle { get { return ScriptLocalization.Get("Menu/Shop/HoneyDewTitle", FixForRTL:false); } }
			public static string LevelPackages { get { return ScriptLocalization.Get("Menu/Shop/LevelPackages", FixForRTL:false); } }
			public static string LockpicksShortTitle { get { return ScriptLocalization.Get("Menu/Shop/LockpicksShortTitle", FixForRTL:false); } }
			public static string LockpicksTitle { get { return ScriptLocalization.Get("Menu/Shop/LockpicksTitle", FixForRTL:false); } }
			public static string OnlineMessage { get { return ScriptLocalization.Get("Menu/Shop/OnlineMessage", FixForRTL:false); } }
			public static string Units { get { return ScriptLocalization.Get("Menu/Shop/Units", FixForRTL:false); } }
		}

		/// <summary>
		/// Worked mapping: Message reads ModalDlg/BuyItem/Message; this class has no Title member.
		/// </summary>
		public static class ModalDlg_BuyItem
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/BuyItem/Message", FixForRTL:false); } }
		}

		/// <summary>
		/// Title reads ModalDlg/BuyLockpicks/Title and Message the matching Message key; heading
		/// and body come from two separate lookups.
		/// </summary>
		public static class ModalDlg_BuyLockpicks
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/BuyLockpicks/Message", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("ModalDlg/BuyLockpicks/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// One message term, ModalDlg/DestroyTower/Message, with no Title member.
		/// </summary>
		public static class ModalDlg_DestroyTower
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/DestroyTower/Message", FixForRTL:false); } }
		}

		/// <summary>
		/// ExitGame has both a Title and a Message, each read by its own key.
		/// </summary>
		public static class ModalDlg_ExitGame
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/ExitGame/Message", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("ModalDlg/ExitGame/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Only a Title here; HelpHint and NewTechHint keep their own, separate terms.
		/// </summary>
		public static class ModalDlg_Hint
		{
			public static string Title { get { return ScriptLocalization.Get("ModalDlg/Hint/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// ModalDlg/InsufficientHoneyDew/Message is independent of the HoneyDew shop captions in
		/// Menu_Shop.
		/// </summary>
		public static class ModalDlg_InsufficientHoneyDew
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/InsufficientHoneyDew/Message", FixForRTL:false); } }
		}

		/// <summary>
		/// Three terms; RemainingLockpicks is a separate lookup from Message and Title.
		/// </summary>
		public static class ModalDlg_OpenCage
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/OpenCage/Message", FixForRTL:false); } }
			public static string RemainingLockpicks { get { return ScriptLocalization.Get("ModalDlg/OpenCage/RemainingLockpicks", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("ModalDlg/OpenCage/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// OutOfLockpicks has a Title and Message pair, each read by its own key.
		/// </summary>
		public static class ModalDlg_OutOfLockpicks
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/OutOfLockpicks/Message", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("ModalDlg/OutOfLockpicks/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// The single member is named Messsage, identical to the last segment of its key,
		/// ModalDlg/PurchaseSuccessful/Messsage.
		/// </summary>
		public static class ModalDlg_PurchaseSuccessful
		{
			public static string Messsage { get { return ScriptLocalization.Get("ModalDlg/PurchaseSuccessful/Messsage", FixForRTL:false); } }
		}

		/// <summary>
		/// One message term under ModalDlg/ResearchCompleted.
		/// </summary>
		public static class ModalDlg_ResearchCompleted
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/ResearchCompleted/Message", FixForRTL:false); } }
		}

		/// <summary>
		/// One message term, with no Title member.
		/// </summary>
		public static class ModalDlg_RestartLevel
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/RestartLevel/Message", FixForRTL:false); } }
		}

		/// <summary>
		/// ReturnToMenu has both Title and Message, read by separate lookups.
		/// </summary>
		public static class ModalDlg_ReturnToMenu
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/ReturnToMenu/Message", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("ModalDlg/ReturnToMenu/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Message only, keyed ModalDlg/SkipResearchConfirmation/Message.
		/// </summary>
		public static class ModalDlg_SkipResearchConfirmation
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/SkipResearchConfirmation/Message", FixForRTL:false); } }
		}

		/// <summary>
		/// Message only, keyed ModalDlg/UnlockUpgradeConfirmation/Message; like every ModalDlg
		/// class it returns text and does not show a dialog.
		/// </summary>
		public static class ModalDlg_UnlockUpgradeConfirmation
		{
			public static string Message { get { return ScriptLocalization.Get("ModalDlg/UnlockUpgradeConfirmation/Message", FixForRTL:false); } }
		}
	}
} // I2.Loc
