/*
 * Supplies tutorial texts, including speaker lines, task prompts, event remarks and level titles,
 * as static properties of nested classes in ScriptLocalization, each getter passing a literal key
 * to ScriptLocalization.Get with FixForRTL false. The top-level key segment varies widely, with
 * Tutorial01, Tutorial02, Tutorial1, Tutorial2, Tutorial3, TutorialEvent, TutorialLevel1 to
 * TutorialLevel3, Tutorail01 and Tutoral01 all in use. Each is a separate category, so two classes
 * whose names differ in that segment never read the same term, and a new member must copy the
 * segment its term is stored under.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Keys begin Tutorail01/BeeQueen, a category distinct from Tutorial01/BeeQueen and
		/// Tutoral01/BeeQueen, so LetsBuildDefense and ThisAreFleas are found only through this
		/// class.
		/// </summary>
		public static class Tutorail01_BeeQueen
		{
			public static string LetsBuildDefense { get { return ScriptLocalization.Get("Tutorail01/BeeQueen/LetsBuildDefense", FixForRTL:false); } }
			public static string ThisAreFleas { get { return ScriptLocalization.Get("Tutorail01/BeeQueen/ThisAreFleas", FixForRTL:false); } }
		}

		/// <summary>
		/// Keys begin Tutoral01/BeeQueen; Hello here is a different term from
		/// MothAttack/NinjaWasp/Hello and ZombeeForest/Zombee/Hello.
		/// </summary>
		public static class Tutoral01_BeeQueen
		{
			public static string Hello { get { return ScriptLocalization.Get("Tutoral01/BeeQueen/Hello", FixForRTL:false); } }
			public static string WhatsThis { get { return ScriptLocalization.Get("Tutoral01/BeeQueen/WhatsThis", FixForRTL:false); } }
		}

		/// <summary>
		/// IntroTitle reads Tutorial01/IntroTitle, two segments, while the level titles further
		/// down use the TutorialLevel1 to TutorialLevel3 categories.
		/// </summary>
		public static class Tutorial01
		{
			public static string IntroTitle { get { return ScriptLocalization.Get("Tutorial01/IntroTitle", FixForRTL:false); } }
		}

		/// <summary>
		/// Thirteen queen lines under Tutorial01/BeeQueen; member names equal the last key segment
		/// except where punctuation forces a change.
		/// </summary>
		public static class Tutorial01_BeeQueen
		{
			public static string ButNow { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/ButNow", FixForRTL:false); } }
			public static string DoesItWorkNow { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/DoesItWorkNow", FixForRTL:false); } }
			public static string GoodIdea { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/GoodIdea", FixForRTL:false); } }
			public static string ISee { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/ISee", FixForRTL:false); } }
			/// <summary>
			/// The key ends in NoWeHaveAllRight? with a question mark; the property swaps it for an
			/// underscore because a C# identifier cannot contain one, and the key string must keep
			/// the mark to match the term.
			/// </summary>
			public static string NoWeHaveAllRight_ { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/NoWeHaveAllRight?", FixForRTL:false); } }
			public static string QueenYes { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/QueenYes", FixForRTL:false); } }
			public static string SoWeNeedMoreBees { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/SoWeNeedMoreBees", FixForRTL:false); } }
			public static string SoWhat { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/SoWhat", FixForRTL:false); } }
			public static string TheFleasAreDefeated { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/TheFleasAreDefeated", FixForRTL:false); } }
			public static string WeHaveToGo { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/WeHaveToGo", FixForRTL:false); } }
			public static string WhatsNow { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/WhatsNow", FixForRTL:false); } }
			public static string WhatTheHell { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/WhatTheHell", FixForRTL:false); } }
			public static string WhatToDo { get { return ScriptLocalization.Get("Tutorial01/BeeQueen/WhatToDo", FixForRTL:false); } }
		}

		/// <summary>
		/// Fourteen lines under Tutorial01/Bienstein; names such as Yes, NotYet and WeHaveToGo also
		/// occur in other classes, each resolved through its own full key.
		/// </summary>
		public static class Tutorial01_Bienstein
		{
			public static string Dreckosaurus { get { return ScriptLocalization.Get("Tutorial01/Bienstein/Dreckosaurus", FixForRTL:false); } }
			public static string HoneyPots { get { return ScriptLocalization.Get("Tutorial01/Bienstein/HoneyPots", FixForRTL:false); } }
			public static string IHaveAnIdea { get { return ScriptLocalization.Get("Tutorial01/Bienstein/IHaveAnIdea", FixForRTL:false); } }
			public static string NeedBee { get { return ScriptLocalization.Get("Tutorial01/Bienstein/NeedBee", FixForRTL:false); } }
			public static string NoNectar { get { return ScriptLocalization.Get("Tutorial01/Bienstein/NoNectar", FixForRTL:false); } }
			public static string NotYet { get { return ScriptLocalization.Get("Tutorial01/Bienstein/NotYet", FixForRTL:false); } }
			public static string Pollen { get { return ScriptLocalization.Get("Tutorial01/Bienstein/Pollen", FixForRTL:false); } }
			public static string Right { get { return ScriptLocalization.Get("Tutorial01/Bienstein/Right", FixForRTL:false); } }
			public static string ThereIsOneMoreProblem { get { return ScriptLocalization.Get("Tutorial01/Bienstein/ThereIsOneMoreProblem", FixForRTL:false); } }
			public static string ToProtectUs { get { return ScriptLocalization.Get("Tutorial01/Bienstein/ToProtectUs", FixForRTL:false); } }
			public static string WeAreResearching { get { return ScriptLocalization.Get("Tutorial01/Bienstein/WeAreResearching", FixForRTL:false); } }
			public static string WeHaveEnoughPollen { get { return ScriptLocalization.Get("Tutorial01/Bienstein/WeHaveEnoughPollen", FixForRTL:false); } }
			public static string WeHaveToGo { get { return ScriptLocalization.Get("Tutorial01/Bienstein/WeHaveToGo", FixForRTL:false); } }
			public static string Yes { get { return ScriptLocalization.Get("Tutorial01/Bienstein/Yes", FixForRTL:false); } }
		}

		/// <summary>
		/// Tutorial01/Task/CollectNectar differs from Tutorial1/QueenDialog/CollectNectar; to the
		/// lookup, Tutorial01 and Tutorial1 are unrelated categories.
		/// </summary>
		public static class Tutorial01_Task
		{
			public static string CollectNectar { get { return ScriptLocalization.Get("Tutorial01/Task/CollectNectar", FixForRTL:false); } }
		}

		/// <summary>
		/// Tutorial02/BeeQueen lines; Great exists here and in Tutorial02_Bienstein and
		/// Tutorial2_Bienstein, three separate keys.
		/// </summary>
		public static class Tutorial02_BeeQueen
		{
			public static string Great { get { return ScriptLocalization.Get("Tutorial02/BeeQueen/Great", FixForRTL:false); } }
			public static string Infect { get { return ScriptLocalization.Get("Tutorial02/BeeQueen/Infect", FixForRTL:false); } }
			public static string ItsAllDirty { get { return ScriptLocalization.Get("Tutorial02/BeeQueen/ItsAllDirty", FixForRTL:false); } }
			/// <summary>
			/// LevelUp_ reads the key ending in LevelUp?, the question mark kept in the key and
			/// replaced in the property name.
			/// </summary>
			public static string LevelUp_ { get { return ScriptLocalization.Get("Tutorial02/BeeQueen/LevelUp?", FixForRTL:false); } }
		}

		/// <summary>
		/// Tutorial02/Bienstein has TowerLevelUp, as does Tutorial2/Bienstein below; which term a
		/// caller gets depends only on which class it reads.
		/// </summary>
		public static class Tutorial02_Bienstein
		{
			public static string Great { get { return ScriptLocalization.Get("Tutorial02/Bienstein/Great", FixForRTL:false); } }
			public static string HeresMore { get { return ScriptLocalization.Get("Tutorial02/Bienstein/HeresMore", FixForRTL:false); } }
			public static string LetsTry { get { return ScriptLocalization.Get("Tutorial02/Bienstein/LetsTry", FixForRTL:false); } }
			public static string TowerLevelUp { get { return ScriptLocalization.Get("Tutorial02/Bienstein/TowerLevelUp", FixForRTL:false); } }
			public static string WaveStart { get { return ScriptLocalization.Get("Tutorial02/Bienstein/WaveStart", FixForRTL:false); } }
		}

		/// <summary>
		/// One term, Tutorial1/Flea/Flea, whose last two segments repeat; the class is
		/// Tutorial1_Flea and the property Flea.
		/// </summary>
		public static class Tutorial1_Flea
		{
			public static string Flea { get { return ScriptLocalization.Get("Tutorial1/Flea/Flea", FixForRTL:false); } }
		}

		/// <summary>
		/// Fourteen queen prompts under Tutorial1/QueenDialog; numbered pairs such as Hive and
		/// Hive2, or CreateWorker and CreateWorker2, are separate keys, so the second is not
		/// derived from the first.
		/// </summary>
		public static class Tutorial1_QueenDialog
		{
			public static string CollectNectar { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/CollectNectar", FixForRTL:false); } }
			public static string CollectPollen { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/CollectPollen", FixForRTL:false); } }
			public static string CreateWorker { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/CreateWorker", FixForRTL:false); } }
			public static string CreateWorker2 { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/CreateWorker2", FixForRTL:false); } }
			public static string FleaAttack { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/FleaAttack", FixForRTL:false); } }
			public static string FleaInfo { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/FleaInfo", FixForRTL:false); } }
			public static string Hive { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/Hive", FixForRTL:false); } }
			public static string Hive2 { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/Hive2", FixForRTL:false); } }
			public static string Intro { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/Intro", FixForRTL:false); } }
			public static string MountTower { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/MountTower", FixForRTL:false); } }
			public static string NectarInfo { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/NectarInfo", FixForRTL:false); } }
			public static string Pollination { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/Pollination", FixForRTL:false); } }
			public static string Victory { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/Victory", FixForRTL:false); } }
			public static string WorkerBeeIntro { get { return ScriptLocalization.Get("Tutorial1/QueenDialog/WorkerBeeIntro", FixForRTL:false); } }
		}

		/// <summary>
		/// Task prompts under Tutorial1/Task; LookArround and LookArroundMouse are two terms, each
		/// read by its own key, which leaves the choice between them to the caller.
		/// </summary>
		public static class Tutorial1_Task
		{
			public static string LookArround { get { return ScriptLocalization.Get("Tutorial1/Task/LookArround", FixForRTL:false); } }
			public static string LookArroundMouse { get { return ScriptLocalization.Get("Tutorial1/Task/LookArroundMouse", FixForRTL:false); } }
			public static string PressHive { get { return ScriptLocalization.Get("Tutorial1/Task/PressHive", FixForRTL:false); } }
			public static string PressWorkerButton { get { return ScriptLocalization.Get("Tutorial1/Task/PressWorkerButton", FixForRTL:false); } }
			public static string SendBeeToTower { get { return ScriptLocalization.Get("Tutorial1/Task/SendBeeToTower", FixForRTL:false); } }
			public static string WaitForBeeCooldown { get { return ScriptLocalization.Get("Tutorial1/Task/WaitForBeeCooldown", FixForRTL:false); } }
		}

		/// <summary>
		/// Tutorial2/Bienstein lines; WaveProgress and WaveProgress2 are separate keys fetched
		/// independently.
		/// </summary>
		public static class Tutorial2_Bienstein
		{
			public static string Great { get { return ScriptLocalization.Get("Tutorial2/Bienstein/Great", FixForRTL:false); } }
			public static string TowerLevelUp { get { return ScriptLocalization.Get("Tutorial2/Bienstein/TowerLevelUp", FixForRTL:false); } }
			public static string WaveProgress { get { return ScriptLocalization.Get("Tutorial2/Bienstein/WaveProgress", FixForRTL:false); } }
			public static string WaveProgress2 { get { return ScriptLocalization.Get("Tutorial2/Bienstein/WaveProgress2", FixForRTL:false); } }
		}

		/// <summary>
		/// Tutorial2/QueenDialog prompts, including BuildTower1 to BuildTower3, three independent
		/// keys rather than one term with a number.
		/// </summary>
		public static class Tutorial2_QueenDialog
		{
			public static string BeeInTower { get { return ScriptLocalization.Get("Tutorial2/QueenDialog/BeeInTower", FixForRTL:false); } }
			public static string BuildTower1 { get { return ScriptLocalization.Get("Tutorial2/QueenDialog/BuildTower1", FixForRTL:false); } }
			public static string BuildTower2 { get { return ScriptLocalization.Get("Tutorial2/QueenDialog/BuildTower2", FixForRTL:false); } }
			public static string BuildTower3 { get { return ScriptLocalization.Get("Tutorial2/QueenDialog/BuildTower3", FixForRTL:false); } }
			public static string PrepareForAttack { get { return ScriptLocalization.Get("Tutorial2/QueenDialog/PrepareForAttack", FixForRTL:false); } }
			public static string Welcome { get { return ScriptLocalization.Get("Tutorial2/QueenDialog/Welcome", FixForRTL:false); } }
		}

		/// <summary>
		/// Tutorial2/Task prompts; CollectPollen here is a different term from
		/// Tutorial1/QueenDialog/CollectPollen.
		/// </summary>
		public static class Tutorial2_Task
		{
			public static string CollectPollen { get { return ScriptLocalization.Get("Tutorial2/Task/CollectPollen", FixForRTL:false); } }
			public static string PressLevelUpButton { get { return ScriptLocalization.Get("Tutorial2/Task/PressLevelUpButton", FixForRTL:false); } }
			public static string TapOnMarkedField { get { return ScriptLocalization.Get("Tutorial2/Task/TapOnMarkedField", FixForRTL:false); } }
			public static string TapOnTower { get { return ScriptLocalization.Get("Tutorial2/Task/TapOnTower", FixForRTL:false); } }
		}

		/// <summary>
		/// Tutorial3/QueenDialog lines; member names copy their key segments exactly, so a property
		/// can be renamed without affecting the lookup only if its key string is left unchanged.
		/// </summary>
		public static class Tutorial3_QueenDialog
		{
			public static string FacilityStateChanged { get { return ScriptLocalization.Get("Tutorial3/QueenDialog/FacilityStateChanged", FixForRTL:false); } }
			public static string Gas { get { return ScriptLocalization.Get("Tutorial3/QueenDialog/Gas", FixForRTL:false); } }
			public static string NectarPesitcided { get { return ScriptLocalization.Get("Tutorial3/QueenDialog/NectarPesitcided", FixForRTL:false); } }
			public static string NewNeigbours { get { return ScriptLocalization.Get("Tutorial3/QueenDialog/NewNeigbours", FixForRTL:false); } }
			public static string Plane { get { return ScriptLocalization.Get("Tutorial3/QueenDialog/Plane", FixForRTL:false); } }
			public static string WeHaveToGo { get { return ScriptLocalization.Get("Tutorial3/QueenDialog/WeHaveToGo", FixForRTL:false); } }
		}

		/// <summary>
		/// TutorialEvent/Bienstein terms, keyed under TutorialEvent instead of a numbered tutorial
		/// category.
		/// </summary>
		public static class TutorialEvent_Bienstein
		{
			public static string FirstWaterBoost { get { return ScriptLocalization.Get("TutorialEvent/Bienstein/FirstWaterBoost", FixForRTL:false); } }
			public static string NoMountedTower { get { return ScriptLocalization.Get("TutorialEvent/Bienstein/NoMountedTower", FixForRTL:false); } }
		}

		/// <summary>
		/// TutorialEvent/Queen terms; HeavyTower here is a separate key from Tower/HeavyTower and
		/// NewTechHint/HeavyTower.
		/// </summary>
		public static class TutorialEvent_Queen
		{
			public static string BeeInCage { get { return ScriptLocalization.Get("TutorialEvent/Queen/BeeInCage", FixForRTL:false); } }
			public static string HeavyTower { get { return ScriptLocalization.Get("TutorialEvent/Queen/HeavyTower", FixForRTL:false); } }
			public static string NectarEmpty { get { return ScriptLocalization.Get("TutorialEvent/Queen/NectarEmpty", FixForRTL:false); } }
			public static string NectarShort { get { return ScriptLocalization.Get("TutorialEvent/Queen/NectarShort", FixForRTL:false); } }
		}

		/// <summary>
		/// Title reads TutorialLevel1/Title; the two classes below repeat this pattern with 2 and 3
		/// in the category.
		/// </summary>
		public static class TutorialLevel1
		{
			public static string Title { get { return ScriptLocalization.Get("TutorialLevel1/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Reads TutorialLevel2/Title, a term apart from the level 1 and level 3 titles.
		/// </summary>
		public static class TutorialLevel2
		{
			public static string Title { get { return ScriptLocalization.Get("TutorialLevel2/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Reads TutorialLevel3/Title.
		/// </summary>
		public static class TutorialLevel3
		{
			public static string Title { get { return ScriptLocalization.Get("TutorialLevel3/Title", FixForRTL:false); } }
		}
	}
} // I2.Loc
