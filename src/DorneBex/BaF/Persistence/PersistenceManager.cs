/*
 * Keeps the player's profile in a key-value store. Every public method reads or writes named keys
 * through one shared static storage object, and where a value changes it raises a static event so
 * listeners can react. Lists such as completed levels and pending new-technology notices are kept
 * as '|'-joined strings, while per-level results are serialized to XML under a key made of a
 * prefix and the level name. Initialise must run at start-up: on first run it writes default
 * settings, and on every run it resets the daily ad counter, reapplies unlocks from completed
 * levels, repairs star data and rebuilds the star total and enemy cache.
 */
using System;
using UnityEngine;
using I2.Loc;

using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.BaF.UI;
using DorneBex.BaF.Premium;
using DorneBex.BaF.UnityServices;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.Persistence
{
	[ExecuteInEditMode]
	public class PersistenceManager
	{
		#region Constants
	
		/// <summary>
		/// Some keys are used alone and others are prefixes joined with an enum name or level id,
		/// such as TOWER_UNLOCKED followed by the tower type name. Renaming a key or an enum value
		/// therefore leaves data already saved under the old name unread.
		/// </summary>
		const string COMPLETED_LEVELS						= "CompletedLevels";
		const string LEVEL_PROGRESS							= "LevelProgress";
		const string LEVEL_COMPLETION_DATA					= "LevelCompletionData";
		const string HONEY_DEW_AMOUNT						= "honeyDewAmount";
		const string TOWER_UNLOCKED							= "TowerUnlocked";
		const string LOCKPICK_AMOUNT						= "LockpickAmount";
        const string PREMIUM_ITEM_AMOUNT                    = "PremiumItemAmount";
        const string MUSIC_ENABLED 							= "MusicEnabled";
		const string SOUND_ENABLED 							= "SoundEnabled";
		const string LANGUAGE 								= "Language";
		const string ACTIVE_RESEARCH 						= "ActiveResearch";
		const string COMPLETED_RESEARCH 					= "CompletedResearch";
		const string RESEARCH_START_TIME 					= "ResearchStartTime";
		const string SETTINGS_INITIALISED					= "SettingsInitialised";
		const string FEATURE_UNLOCKED						= "FeatureUnlocked";
		const string FEATURE_NEW_CONTENT					= "FeatureNewContent";
		const string PERMANENT_UPGRADE_LEVEL				= "PermanentUpgradeLevel";
		const string LEVEL_PACKAGE_PURCHASED				= "LevelPackagePurchased";
		const string RATING_REQUEST_SHOWN					= "RatingRequestShown";
		const string RATING_COMPLETED						= "RatingCompleted";
		const string RATING_REWARD_COMPLETED				= "RatingRewardCompleted";
		const string VIDEO_AD_IMPRESSIONS					= "VideoAdImpressions";
		const string VIDEO_AD_CONTROL_DATE					= "VideoAdControlDate";
		const string PENDING_NEW_TECHNOLOGIES				= "PendingNewTechnologies";
		const string HONEY_RUN_AD_CLICKED					= "HoneyRunAdClicked";
				
		#endregion


		#region Delegates

		public delegate void DelegateTowerUnlocked	(UnitManager.UnitType			in_UnitType);
		public delegate void DelegateFeatureUnlocked(FeatureType					in_FeatureType);
		public delegate void DelegateFeatureLocked	(FeatureType					in_FeatureType);

		public delegate void DelegateNewFeatureContentAvailable(FeatureType in_FeatureType, bool in_ContentAvailable);

		public delegate void DelegateSoundSettingChanged			(bool in_Enabled);
		public delegate void DelegateMusicSettingChanged			(bool in_Enabled);
		/// <summary>
		/// in_NewAmount is the stored value after the change and in_Delta the signed difference
		/// from the old one, so a removal clamped at zero reports only the amount really taken.
		/// </summary>
		public delegate void DelegateHoneyDewAmountChanged			(int in_NewAmount, int in_Delta);
		public delegate void DelegateLockpickAmountChanged			(int in_NewAmount, int in_Delta);
		public delegate void DelegatePremiumItemAmountChanged		(PremiumItemType in_ItemType, int in_NewAmount, int in_Delta);
		public delegate void DelegatePermanentUpgradeUnlocked		(PermanentUpgradeType in_UpgradeType, int in_Level);

		#endregion


		#region Events

		/// <summary>
		/// Raised after the new value has been written, so handlers that read it back from storage
		/// see the updated value.
		/// </summary>
		public static event DelegateHoneyDewAmountChanged			OnHoneyDewAmountChanged;
		public static event DelegateLockpickAmountChanged			OnLockpickAmountChanged;
		public static event DelegatePremiumItemAmountChanged		OnPremiumItemAmountChanged;

		public static event DelegateSoundSettingChanged				OnSoundSettingChanged;
		public static event DelegateMusicSettingChanged				OnMusicSettingChanged;

		public static event DelegateTowerUnlocked					OnTowerUnlocked;

		public static event DelegateFeatureLocked					OnFeatureLocked;
		public static event DelegateFeatureUnlocked					OnFeatureUnlocked;
		public static event DelegateNewFeatureContentAvailable		OnNewFeatureContentAvailable;

		public static event DelegatePermanentUpgradeUnlocked		OnPermanentUpgradeUnlocked;

		#endregion


		#region Variables

		/// <summary>
		/// Every read and write in this class goes through this one storage object.
		/// </summary>
		private static IStorage	m_Storage			= new FileStreamStorage();
		private static bool		m_RecalculateStars	= false;
		/// <summary>
		/// Sum of starData.starCount over completed levels, rebuilt by CalculateTotalStarCount.
		/// </summary>
		private static int		m_TotalStarsCount	= 0;

		/// <summary>
		/// Starts true so the first IsEnemyUnlocked call builds the cache; it is set again whenever
		/// a level is completed for the first time.
		/// </summary>
		private static bool						m_UpdateUnlockedEnemies	= true;
		/// <summary>
		/// These enemy types start as false, so IsEnemyUnlocked answers false for them until a
		/// completed level's waves contain them. Types found only in waves are added as they are
		/// seen, and entries only ever turn true.
		/// </summary>
		private static System.Collections.Generic.Dictionary<UnitManager.UnitType, bool> m_UnlockedEnemies = new System.Collections.Generic.Dictionary<UnitManager.UnitType, bool>
		{
			{ UnitManager.UnitType.Enemy_Flea,			false },
			{ UnitManager.UnitType.Enemy_BeeWolf,		false },
			{ UnitManager.UnitType.Enemy_CrabSpider,	false },
			{ UnitManager.UnitType.Enemy_HornetFighter,	false },
			{ UnitManager.UnitType.Enemy_HornetQueen,	false },
			{ UnitManager.UnitType.Enemy_HornetSoldier,	false },
			{ UnitManager.UnitType.Enemy_HornetThief,	false },			
			{ UnitManager.UnitType.Enemy_InfestedBee,	false },
			{ UnitManager.UnitType.Enemy_Moth,			false },
			{ UnitManager.UnitType.Enemy_RhinoBeetle,	false },
		};

		#endregion
		
		#region Public Methods

		/// <summary>
		/// Call once at start-up; in_ForceInitialise rewrites the first-run defaults even when they
		/// already exist.
		/// </summary>
		public static void Initialise(bool in_ForceInitialise = false)
		{
			// The flag is written before the defaults, so every later call skips this block unless
			// it is forced.
			if (!m_Storage.GetBool(SETTINGS_INITIALISED) || in_ForceInitialise)
			{
				m_Storage.Store(SETTINGS_INITIALISED, true);

				// Initialise first run settings.
				SetSoundEnabled(true);
				SetMusicEnabled(true);

				// Only German, French and Spanish system languages map to their own codes; every
				// other language falls back to "en".
				switch(Application.systemLanguage)
				{
				case SystemLanguage.German: SetCurrentLanguage("de"); break;
				case SystemLanguage.French: SetCurrentLanguage("fr"); break;
				case SystemLanguage.Spanish: SetCurrentLanguage("es"); break;
				default: SetCurrentLanguage("en"); break;
				}

				// Only lock normally accessible features.
				LockAllFeatures();
				// LockFeature clears the new-content flag only for features that were unlocked, so
				// this loop clears it for every feature, including those never unlocked.
				foreach(FeatureType type in Enum.GetValues(typeof(FeatureType)))
				{
					SetNewFeatureContentAvailable(type, false);
				}
			}

			// Runs on every start so that a counter saved on an earlier day is reset before
			// anything reads it.
			UpdateVideoAdControlDate();

            // Migration code
            UnlockFeaturesForLevelProgress();
            // These unlock steps run on every start and only add unlocks, bringing the profile in
            // line with its completed levels. UnlockFeature still fires OnFeatureUnlocked each
            // time, even for features already unlocked.
            UnlockTowersForCompletedLevels();
			// Must run before FixLevelCompletionData. That method saves through SetLevelCompleted,
			// which sets hasBeenSet, so a level saved there first would skip conversion from its
			// star count.
			MigrateToNewStarSystem();

			// Migration code following bug with lives reset on continue.
			FixLevelCompletionData();
            
            // Both calls read the level data as corrected by the steps above, so they come last.
            CalculateTotalStarCount();
            UpdateUnlockedEnemies();
        }

		/// <summary>
		/// Each check is independent, so a profile that finished a later level gets its unlocks
		/// even if an earlier level is missing from the list.
		/// </summary>
		private static void UnlockFeaturesForLevelProgress()
		{
			if(IsLevelCompleted("TutorialLevel2"))
			{
				UnlockFeature(FeatureType.WaveIndicator);
			}

			if(IsLevelCompleted("HoneyDewForest"))
			{
				UnlockFeature(FeatureType.Research);
				UnlockFeature(FeatureType.Shop);
				UnlockFeature(FeatureType.Shop_Keys);
				UnlockFeature(FeatureType.UpgradeTowerHexButton);
				UnlockFeature(FeatureType.HoneyDew);
			}

			if(IsLevelCompleted("BorderToKingdom"))
			{
				UnlockFeature(FeatureType.ScorpionButton);
			}

			if(IsLevelCompleted("BeetleWoods"))
			{
				UnlockFeature(FeatureType.Shop_DungBeetleBall);
				UnlockFeature(FeatureType.DungBallButton);
			}

			if(IsLevelCompleted("TheRiver"))
			{
				UnlockFeature(FeatureType.Research_Permanent);
			}

			if(IsLevelCompleted("RambeeRises"))
			{
				UnlockFeature(FeatureType.NinjaWaspButton);
				UnlockFeature(FeatureType.Shop_BlackNinjaWasp);
				UnlockFeature(FeatureType.LevelPackage);
			}

		}

		/// <summary>
		/// Brings each completed level's stored results into agreement with its star flags and
		/// saves only the levels where something changed. IntroLevel is skipped, and a level with
		/// no config in LevelManager is logged and left alone.
		/// </summary>
		private static void FixLevelCompletionData()
		{
			string completedLevelsString = GetCompletedLevelsString();

			if(completedLevelsString.Length > 0)
			{
				string[] levels = completedLevelsString.Split('|');
				for(int i=0; i<levels.Length; i++)
				{
					LevelCompletionData data;
					if(    !levels[i].Equals("IntroLevel")
						&& GetLevelCompletionData(levels[i], out data))
					{
						LevelFile levelFile = LevelManager.Instance.GetLevelData(levels[i]);
						if(levelFile != null)
						{
							bool dataDirty = false;

							// Fewest honey pots that still earn the star. For example, 20 initial
							// health points and at most 5 lost gives 15.
							int maxHealthPoints = levelFile.config.inititialHealthPoints - data.ratingCriteria.maxLostHoneyPots;

							// With the star already earned, a stored count between 1 and 14 in
							// that example is raised to 15, and zero is left as is. Without the
							// star, a count of 15 or more grants it.
							if(data.starData.honeyPotStarUnlocked)
							{
								if(data.remainigHoneyPots < maxHealthPoints && data.remainigHoneyPots > 0)
								{
									data.remainigHoneyPots = maxHealthPoints;
									dataDirty = true;
								}
							}
							else if(data.remainigHoneyPots >= maxHealthPoints)
							{
								data.starData.honeyPotStarUnlocked = true;
								dataDirty = true;
							}

							// Time follows the same pattern. With the star, a longer stored time
							// is cut to the limit; without it, a positive time within the limit
							// grants the star. A zero time never grants it.
							if(data.starData.playTimeStarUnlocked)
							{
								if(data.playTime > data.ratingCriteria.maxPlayTime)
								{
									data.playTime = data.ratingCriteria.maxPlayTime;
									dataDirty = true;
								}
							}
							else if(data.playTime <= data.ratingCriteria.maxPlayTime && data.playTime > 0)
							{
								data.starData.playTimeStarUnlocked = true;
								dataDirty = true;
							}

							if(dataDirty)
							{
								// SetLevelCompleted merges rather than overwrites, keeping the
								// larger honey pot count, the shorter time and any flag that is
								// on, so these corrections are kept.
								SetLevelCompleted(levels[i], data);
							}
						}
						else
						{
							Debug.LogError("No LevelData found for " + levels[i]);
						}

					}
				}
			}
		}

		/// <summary>
		/// Converts results saved with only a star count into per-star flags: 2 or more stars earns
		/// the honey pot star, and exactly 3 also earns the play time star. For example, 2 stars
		/// sets only the first flag. Entries that already have hasBeenSet are left alone.
		/// </summary>
		private static void MigrateToNewStarSystem()
		{
			string completedLevelsString = GetCompletedLevelsString();

			if(completedLevelsString.Length > 0)
			{
				string[] levels = completedLevelsString.Split('|');
				for(int i=0; i<levels.Length; i++)
				{
					if(!levels[i].Equals("IntroLevel"))
					{
						LevelCompletionData data;
						GetLevelCompletionData(levels[i], out data);

						if(!data.starData.hasBeenSet)
						{
							data.starData.honeyPotStarUnlocked = data.stars >= 2;
							data.starData.playTimeStarUnlocked = data.stars == 3;
							SetLevelCompleted(levels[i], data);
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the enemy cache from the waves of every completed level, IntroLevel included;
		/// HornetQueen is then forced on once IntroLevel is done. Clearing the dirty flag stops
		/// IsEnemyUnlocked from rebuilding until another level is completed for the first time.
		/// </summary>
		private static void UpdateUnlockedEnemies()
		{
			string completedLevelsString = GetCompletedLevelsString();
			if(completedLevelsString.Length > 0)
			{
				string[] levels = completedLevelsString.Split('|');
				for(int i=0; i<levels.Length; i++)
				{
					LevelFile data = LevelManager.Instance.GetLevelData(levels[i]);
					if(data != null)
					{
						for(int o=0; o<data.config.waves.Length; o++)
						{
							WaveConfig wConfig = data.config.waves[o];
							for(int y=0; y<wConfig.subWaves.Length; y++)
							{
								// Types met in waves but not in the preset list are added, so the
								// dictionary grows instead of rejecting unknown types.
								if(m_UnlockedEnemies.ContainsKey(wConfig.subWaves[y].unitType))
								{
									m_UnlockedEnemies[wConfig.subWaves[y].unitType] = true;
								}
								else
								{
									m_UnlockedEnemies.Add(wConfig.subWaves[y].unitType, true);
								}
							}
						}
					}
				}
			}

			// Special cases.
			if(IsLevelCompleted("IntroLevel"))
			{
				m_UnlockedEnemies[UnitManager.UnitType.Enemy_HornetQueen] = true;
			}

			m_UpdateUnlockedEnemies = false;
		}

		/// <summary>
		/// Rebuilds the cache lazily after a new level was completed; a type never seen and not
		/// preset returns false.
		/// </summary>
		public static bool IsEnemyUnlocked(UnitManager.UnitType in_UnitType)
		{
			if(m_UpdateUnlockedEnemies)
			{
				UpdateUnlockedEnemies();
			}

			if(m_UnlockedEnemies.ContainsKey(in_UnitType))
			{
				return m_UnlockedEnemies[in_UnitType];
			}

			return false;
		}

		/// <summary>
		/// Clears levels, progress, currency, towers, features, shop items and tutorial flags, and
		/// sets the language to "en" whatever the system language is. Currency, feature and shop
		/// item events fire as each value is reset.
		/// </summary>
		public static void ResetProfile()
		{
			// Reset lists.
			SetCompletedLevelsString(string.Empty);

			SetCurrentLanguage("en");

			// Reset ints.
			SetLevelProgress(0);
			SetHoneyDewAmount(0);

			// Towers.
			LockAllTowers();

			// Features.
			LockAllFeatures();

			foreach(PremiumItemType type in Enum.GetValues(typeof(PremiumItemType)))
			{
				SetPremiumItemAmount(type, 0);
			}

			// Runs after LockAllTowers, so the Research new-content flag raised by re-unlocking
			// MGTower ends up cleared.
			foreach(FeatureType type in Enum.GetValues(typeof(FeatureType)))
			{
				SetNewFeatureContentAvailable(type, false);
			}

			foreach(TutorialEvent.TutorialEventType type in Enum.GetValues(typeof(TutorialEvent.TutorialEventType)))
			{
				SetTutorialEventTriggered(type, false);
			}
		}

		public static void ResetTutorialEvents()
		{
			foreach(TutorialEvent.TutorialEventType type in Enum.GetValues(typeof(TutorialEvent.TutorialEventType)))
			{
				SetTutorialEventTriggered(type, false);
			}
		}

		/// <summary>
		/// Locks every tower and upgrade type, then re-unlocks MGTower as the starting tower.
		/// LockTower writes without events, while the MGTower unlock fires OnTowerUnlocked and
		/// flags Research as having new content.
		/// </summary>
		public static void LockAllTowers()
		{
			foreach(UnitManager.UnitType type in UnitManager.towerTypes)
			{
				LockTower(type);
			}

			foreach(UnitManager.UnitType type in UnitManager.towerUpgradeTypes)
			{
				LockTower(type);
			}

			UnlockTower(UnitManager.UnitType.MGTower);
		}

		/// <summary>
		/// UnlockTower skips types already unlocked, so only newly unlocked ones fire events, queue
		/// notices or send analytics.
		/// </summary>
		public static void UnlockAllTowers()
		{
			foreach(UnitManager.UnitType type in UnitManager.towerTypes)
			{
				UnlockTower(type);
			}

			foreach(UnitManager.UnitType type in UnitManager.towerUpgradeTypes)
			{
				UnlockTower(type);
			}
		}

		/// <summary>
		/// Each level's config lists the towers it unlocks. Repeating this on every start adds
		/// nothing for towers that are already unlocked.
		/// </summary>
		private static void UnlockTowersForCompletedLevels()
		{
			string completedLevelsString = GetCompletedLevelsString();

			if(completedLevelsString.Length > 0)
			{
				string[] levels = completedLevelsString.Split('|');
				for(int i=0; i<levels.Length; i++)
				{
					LevelFile data = LevelManager.Instance.GetLevelData(levels[i]);
					if(data != null)
					{
						for(int o=0; o<data.config.unlockedTowers.Length; o++)
						{
							UnlockTower(data.config.unlockedTowers[o]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Negative values are stored as 0.
		/// </summary>
		public static void SetLevelProgress(int in_Level)
		{
			m_Storage.Store(LEVEL_PROGRESS, Mathf.Max(0, in_Level));
		}

		/// <summary>
		/// Keeps the highest level number reached. With 4 stored, completing level 3 leaves 4 and
		/// completing level 6 stores 6.
		/// </summary>
		public static void LevelCompleted(int in_Level)
		{
			int levelProgress = m_Storage.GetInt(LEVEL_PROGRESS);
			if(levelProgress < in_Level)
			{
				m_Storage.Store(LEVEL_PROGRESS, in_Level);
			}
		}

		/// <summary>
		/// Appends a level completed for the first time to the list. Then it merges the new result
		/// with any stored one field by field and saves it as XML under the prefix plus the level
		/// name.
		/// </summary>
		public static void SetLevelCompleted(string in_LevelName, LevelCompletionData in_CompletionData)
		{
			if(!IsLevelCompleted(in_LevelName))
			{
				// This is the first time this level was completed, store it.
				string levels = GetCompletedLevelsString();
				if(levels.Length > 0)
				{
					levels += "|";
				}
				levels += in_LevelName;

				SetCompletedLevelsString(levels);

                // A new level may bring enemy types that are not yet in the cache.
                m_UpdateUnlockedEnemies = true;
			}

            // recalculate star count;
            m_RecalculateStars = true;

			// Store result to prefs.
			LevelCompletionData completeData;
			// When nothing is stored yet, hasAlreadyBeenCompleted is false and the new values are
			// taken as they are.
			bool hasAlreadyBeenCompleted = GetLevelCompletionData(in_LevelName, out completeData);
			// Each field keeps the better value: fewer captured bees, more remaining honey pots, a
			// shorter play time and more stars. For example, a stored time of 300 and a new time
			// of 250 store 250, while a new time of 320 keeps 300.
			completeData.capturedBees		= (!hasAlreadyBeenCompleted || (in_CompletionData.capturedBees		<	completeData.capturedBees))	? in_CompletionData.capturedBees		: completeData.capturedBees;
			completeData.remainigHoneyPots	= (!hasAlreadyBeenCompleted || (in_CompletionData.remainigHoneyPots	>	completeData.remainigHoneyPots))? in_CompletionData.remainigHoneyPots	: completeData.remainigHoneyPots;
			completeData.playTime			= (!hasAlreadyBeenCompleted || (in_CompletionData.playTime			<	completeData.playTime))		? in_CompletionData.playTime			: completeData.playTime;
			completeData.stars				= (!hasAlreadyBeenCompleted || (in_CompletionData.stars				>	completeData.stars))			? in_CompletionData.stars				: completeData.stars;

			// Star flags only ever turn on: a true incoming flag wins, and a false one keeps the
			// stored flag.
			completeData.starData.honeyPotStarUnlocked		= in_CompletionData.starData.honeyPotStarUnlocked		? in_CompletionData.starData.honeyPotStarUnlocked		: completeData.starData.honeyPotStarUnlocked;
			completeData.starData.playTimeStarUnlocked		= in_CompletionData.starData.playTimeStarUnlocked		? in_CompletionData.starData.playTimeStarUnlocked		: completeData.starData.playTimeStarUnlocked;
			completeData.starData.specialTaskStarUnlocked	= in_CompletionData.starData.specialTaskStarUnlocked	? in_CompletionData.starData.specialTaskStarUnlocked	: completeData.starData.specialTaskStarUnlocked;
			completeData.starData.hasBeenSet				= true;

			// Rating criteria are always replaced by the incoming ones, so FixLevelCompletionData
			// compares against the criteria given at the latest save.
			completeData.ratingCriteria = in_CompletionData.ratingCriteria;

			string dataTag = LEVEL_COMPLETION_DATA + in_LevelName;
			// LevelCompletionData is not a string, bool or int, so this call resolves to the
			// generic Store, which writes XML.
			Store(dataTag, completeData);
		}

		/// <summary>
		/// Looks for an exact, case-sensitive match among the '|'-separated names; an empty list
		/// returns false without splitting.
		/// </summary>
		public static bool IsLevelCompleted(string in_LevelName)
		{
			string completedLevels = GetCompletedLevelsString();
			if(completedLevels.Length > 0)
			{
				string[] levels = completedLevels.Split('|');
				for(int i=0; i<levels.Length; i++)
				{
					if(in_LevelName == levels[i])
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns false, with the type's default in out_Data, when no data was saved for the
		/// level.
		/// </summary>
		public static bool GetLevelCompletionData(string in_LevelName, out LevelCompletionData out_Data)
		{
			string dataTag = LEVEL_COMPLETION_DATA + in_LevelName;
			return GetObject(dataTag, out out_Data);
		}

        /// <summary>
        /// Recomputes on every call, so the result includes levels completed since start-up.
        /// </summary>
        public static int GetTotalStarCount()
        {
            CalculateTotalStarCount();
            return m_TotalStarsCount;
        }

        /// <summary>
        /// Adds up each completed level's starData.starCount, leaving IntroLevel out.
        /// </summary>
        private static void CalculateTotalStarCount()
        {
            m_TotalStarsCount = 0;
            string completedLevelsString = GetCompletedLevelsString();

            if (completedLevelsString.Length > 0)
            {
                string[] levels = completedLevelsString.Split('|');

                for (int i = 0; i < levels.Length; i++)
                {
                    LevelCompletionData data;
                    if (!levels[i].Equals("IntroLevel"))
                    {
                        GetLevelCompletionData(levels[i], out data);
                        m_TotalStarsCount += data.starData.starCount;
                    }
                }
            }

            m_RecalculateStars = false;
        }

        /// <summary>
        /// Marks every configured level as completed with all three star flags, the full initial
        /// honey pots and a play time equal to the time limit. SetLevelCompleted merges this with
        /// any stored result, and the level package is unlocked afterwards.
        /// </summary>
        public static void UnlockAllLevels()
        {
			for(int i=0; i<LevelManager.Instance.levels.Length; i++)
			{
                LevelFile levelFile = LevelManager.Instance.levels[i];

                if (levelFile != null)
                {
                    LevelCompletionData data;
					data = new LevelCompletionData();
					data.playTime = levelFile.ratingCriteria.maxPlayTime;
					data.stars = 3;
					data.starData.honeyPotStarUnlocked = true;
					data.starData.playTimeStarUnlocked = true;
					data.starData.specialTaskStarUnlocked = true;
					data.remainigHoneyPots = levelFile.config.inititialHealthPoints;

					SetLevelCompleted(levelFile.id, data);
				}
			}
			
			UnlockLevelPackage();
		}

		/// <summary>
		/// Clears only the completed list. Per-level results stay under their keys, so a level
		/// completed again is merged with its old result.
		/// </summary>
		public static void LockAllLevels()
		{
			SetCompletedLevelsString(string.Empty);
		}

		public static string GetCompletedLevelsString()
		{
			return m_Storage.GetString(COMPLETED_LEVELS);
		}

		public static void SetCompletedLevelsString(string in_CompletedLevelsString)
		{
			m_Storage.Store(COMPLETED_LEVELS, in_CompletedLevelsString);
		}

		public static void UnlockLevelPackage()
		{
			m_Storage.Store(LEVEL_PACKAGE_PURCHASED, true);
		}

		public static bool IsLevelPackageUnlocked()
		{
			return true;
		}

		/// <summary>
		/// The sign of in_Amount is dropped, so AddHoneyDew(-5) adds 5 just like AddHoneyDew(5).
		/// </summary>
		public static void AddHoneyDew(int in_Amount)
		{
			int oldAmount = GetHoneyDewAmount();
			int newAmount = oldAmount + System.Math.Abs(in_Amount);
						
			m_Storage.Store(HONEY_DEW_AMOUNT, newAmount);
			if(OnHoneyDewAmountChanged != null)
			{
				OnHoneyDewAmountChanged(newAmount, newAmount - oldAmount);
			}
		}

		public static void RemoveHoneyDew(int in_Amount)
		{
			int oldAmount = GetHoneyDewAmount();
			// The total never drops below zero. With 10 stored, removing 15 stores 0 and reports a
			// delta of -10.
			int newAmount = Mathf.Max(0, oldAmount - System.Math.Abs(in_Amount));
			
			m_Storage.Store(HONEY_DEW_AMOUNT, newAmount);
			if(OnHoneyDewAmountChanged != null)
			{
				OnHoneyDewAmountChanged(newAmount, newAmount - oldAmount);
			}
		}
        
        /// <summary>
        /// Clamps to zero and computes the delta against the old amount before writing.
        /// </summary>
        public static void SetHoneyDewAmount(int in_NewValue)
        {
			int newAmount = Mathf.Max(0, in_NewValue);
			int oldAmount = GetHoneyDewAmount();
            int delta = newAmount - oldAmount;
            
            m_Storage.Store(HONEY_DEW_AMOUNT, newAmount);
			if(OnHoneyDewAmountChanged != null)
			{
				OnHoneyDewAmountChanged(newAmount, delta);
			}
        }

		public static int GetHoneyDewAmount()
		{
			return m_Storage.GetInt(HONEY_DEW_AMOUNT);
		}

        /// <summary>
        /// Uses the same magnitude rule as AddHoneyDew; the new total is written through
        /// SetPremiumItemAmount.
        /// </summary>
        public static void AddPremiumItems(PremiumItemType in_ItemType, int in_Amount)
		{
            int oldAmount = GetPremiumItemAmount(in_ItemType);
            int newAmount = oldAmount + System.Math.Abs(in_Amount);

            SetPremiumItemAmount(in_ItemType, newAmount);

			if(OnPremiumItemAmountChanged != null)
			{
                OnPremiumItemAmountChanged(in_ItemType, newAmount, newAmount - oldAmount);
			}
		}

        public static void RemovePremiumItems(PremiumItemType in_ItemType, int in_Amount)
		{
            int oldAmount = GetPremiumItemAmount(in_ItemType);
            // Floors at zero in the same way as RemoveHoneyDew.
            int newAmount = Mathf.Max(0, oldAmount - System.Math.Abs(in_Amount));

            SetPremiumItemAmount(in_ItemType, newAmount);

			if(OnPremiumItemAmountChanged != null)
			{
                OnPremiumItemAmountChanged(in_ItemType, newAmount, newAmount - oldAmount);
			}
		}

        public static int GetPremiumItemAmount(PremiumItemType in_ItemType)
		{
            // Each item type has its own key, made of the prefix and the enum name.
            return m_Storage.GetInt(PREMIUM_ITEM_AMOUNT + in_ItemType.ToString());
		}

        public static void SetPremiumItemAmount(PremiumItemType in_ItemType, int in_Amount)
		{
            int oldAmount = GetPremiumItemAmount(in_ItemType);
            // Negative amounts are stored as 0.
            m_Storage.Store(PREMIUM_ITEM_AMOUNT + in_ItemType.ToString(), Mathf.Max(0, in_Amount));

			if(OnPremiumItemAmountChanged != null)
			{
                OnPremiumItemAmountChanged(in_ItemType, in_Amount, in_Amount - oldAmount);
			}
		}

		public static int GetLevelProgress()
		{
			return m_Storage.GetInt(LEVEL_PROGRESS);
		}

		/// <summary>
		/// Work happens only on the first unlock, so repeat calls fire no event and queue no
		/// notice.
		/// </summary>
		public static void UnlockTower(UnitManager.UnitType in_TowerType)
		{
			if(!IsTowerUnlocked(in_TowerType))
			{
				m_Storage.Store(TOWER_UNLOCKED+in_TowerType.ToString(), true);

				if(OnTowerUnlocked != null)
				{
					OnTowerUnlocked(in_TowerType);
				}

				// Track the unlock on Unity Analytics.
				if (UnitManager.IsTowerUpgrade(in_TowerType))
				{
					string trackingName = UnityAnalyticsIntegration.EVENT_TOWER_UPGRADE_UNLOCKED;
					System.Collections.Generic.Dictionary<string, object> trackingProperties = new System.Collections.Generic.Dictionary<string, object>();
					trackingProperties.Add(UnityAnalyticsIntegration.PARAMETER_TOWER_UPGRADE_TYPE,	in_TowerType.ToString());
					trackingProperties.Add(UnityAnalyticsIntegration.PARAMETER_LEVEL_PROGRESS,		GetLevelProgress().ToString());

					UnityAnalyticsIntegration.CustomEvent(trackingName, trackingProperties);
				}
				else if(in_TowerType != UnitManager.UnitType.MGTower)	// No new Tech for the starting MGTower.
				{
					AddPendingNewTechnology(in_TowerType.ToString());
				}

				// Either kind of unlock flags Research as having new content.
				SetNewFeatureContentAvailable(FeatureType.Research,	true);
			}
		}

		/// <summary>
		/// Writes the flag directly; no check is made and no event is raised.
		/// </summary>
		public static void LockTower(UnitManager.UnitType in_TowerType)
		{
			m_Storage.Store(TOWER_UNLOCKED+in_TowerType.ToString(), false);
		}

		/// <summary>
		/// Tutorial flags are stored under the bare enum name, with no prefix.
		/// </summary>
		public static bool WasTutorialEventTriggered(TutorialEvent.TutorialEventType in_Type)
		{
			return m_Storage.GetBool(in_Type.ToString());
		}

		public static void SetTutorialEventTriggered(TutorialEvent.TutorialEventType in_Type, bool in_Value)
		{
			m_Storage.Store(in_Type.ToString(), in_Value);
		}

		public static bool IsTowerUnlocked(UnitManager.UnitType in_TowerType)
		{
			return m_Storage.GetBool(TOWER_UNLOCKED+in_TowerType.ToString());
		}

		/// <summary>
		/// Raises the honey dew event without touching storage, for amounts changed elsewhere.
		/// </summary>
		public static void PropagateHoneyDewChange(int in_NewAmount, int in_Delta)
		{
			if(OnHoneyDewAmountChanged != null)
			{
				OnHoneyDewAmountChanged(in_NewAmount, in_Delta);
			}
		}

		/// <summary>
		/// Stores first and then notifies, so listeners that read IsSoundEnabled see the new value.
		/// </summary>
		public static void SetSoundEnabled(bool in_Value)
		{
			m_Storage.Store(SOUND_ENABLED, in_Value);
			if(OnSoundSettingChanged != null)
			{
				OnSoundSettingChanged(in_Value);
			}
		}

		public static bool IsSoundEnabled()
		{
			return m_Storage.GetBool(SOUND_ENABLED);
		}

		public static void SetMusicEnabled(bool in_Value)
		{
			m_Storage.Store(MUSIC_ENABLED, in_Value);
			if(OnMusicSettingChanged != null)
			{
				OnMusicSettingChanged(in_Value);
			}
		}

		public static bool IsMusicEnabled()
		{
			return m_Storage.GetBool(MUSIC_ENABLED);
		}

		/// <summary>
		/// Sets the live I2 Localization language before storing the code, so the text switches at
		/// once.
		/// </summary>
		public static void SetCurrentLanguage(string in_LanguageCode)
		{
			LocalizationManager.CurrentLanguageCode = in_LanguageCode;	
			m_Storage.Store(LANGUAGE, in_LanguageCode);
		}

		public static string GetCurrentLanguage()
		{
			return m_Storage.GetString(LANGUAGE);
		}

		/// <summary>
		/// Only a first unlock marks the feature as having new content, and a first unlock of
		/// Research_Permanent also queues a pending notice. The stored flag and OnFeatureUnlocked
		/// are written on every call, even for features already unlocked.
		/// </summary>
		public static void UnlockFeature(FeatureType in_FeatureType)
		{
			if(!IsFeatureUnlocked(in_FeatureType))
			{
				SetNewFeatureContentAvailable(in_FeatureType, true);

				if(in_FeatureType == FeatureType.Research_Permanent)
				{
					AddPendingNewTechnology(FeatureType.Research_Permanent.ToString());
				}
			}

			m_Storage.Store(FEATURE_UNLOCKED + in_FeatureType.ToString(), true);
			if(OnFeatureUnlocked != null)
			{
				OnFeatureUnlocked(in_FeatureType);
			}
		}

		/// <summary>
		/// Mirrors UnlockFeature. The new-content flag is cleared only for a feature that was
		/// unlocked, while the lock and OnFeatureLocked happen on every call.
		/// </summary>
		public static void LockFeature(FeatureType in_FeatureType)
		{
			if(IsFeatureUnlocked(in_FeatureType))
			{
				SetNewFeatureContentAvailable(in_FeatureType, false);
			}

			m_Storage.Store(FEATURE_UNLOCKED + in_FeatureType.ToString(), false);
			if(OnFeatureLocked != null)
			{
				OnFeatureLocked(in_FeatureType);
			}
		}

		public static void LockAllFeatures()
		{
			foreach(FeatureType type in Enum.GetValues(typeof(FeatureType)))
			{
				LockFeature(type);
			}
		}

		public static void UnlockAllFeatures()
		{
			foreach(FeatureType type in Enum.GetValues(typeof(FeatureType)))
			{
				UnlockFeature(type);
			}
		}

		public static bool IsFeatureUnlocked(FeatureType in_FeatureType)
		{
			return m_Storage.GetBool(FEATURE_UNLOCKED + in_FeatureType.ToString());
		}

		/// <summary>
		/// Raises the event even when the value has not changed.
		/// </summary>
		public static void SetNewFeatureContentAvailable(FeatureType in_FeatureType, bool in_Value)
		{
			m_Storage.Store(FEATURE_NEW_CONTENT + in_FeatureType.ToString(), in_Value);
			if(OnNewFeatureContentAvailable != null)
			{
				OnNewFeatureContentAvailable(in_FeatureType, in_Value);
			}
		}

		public static bool IsNewFeatureContentAvailable(FeatureType in_FeatureType)
		{
			return m_Storage.GetBool(FEATURE_NEW_CONTENT + in_FeatureType.ToString());
		}

		/// <summary>
		/// Levels run from 0, meaning nothing bought, up to the number of configured levels. With 3
		/// levels, a stored 2 becomes 3 and returns true, while a stored 3 returns false with no
		/// event.
		/// </summary>
		public static bool UnlockNextPermanentUpgradeLevel(PermanentUpgradeType in_UpgradeType)
		{
			int currentUpgradeLevel = GetUnlockedPermanentUpgradeLevel(in_UpgradeType);
			var upgradeConfig = GameParams.premiumItemDB.GetPermanentUpgradeItem(in_UpgradeType);

			if(currentUpgradeLevel < upgradeConfig.levels.Length)
			{
				// The key uses the config's id rather than the enum name.
				m_Storage.Store(PERMANENT_UPGRADE_LEVEL + upgradeConfig.id, (currentUpgradeLevel + 1));
				if(OnPermanentUpgradeUnlocked != null)
				{
					OnPermanentUpgradeUnlocked(in_UpgradeType, currentUpgradeLevel+1);
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Values above the configured count are cut to it; nothing is stored when the config or
		/// its levels are missing.
		/// </summary>
		public static void SetUnlockedPermanentUpgradeLevel(PermanentUpgradeType in_UpgradeType, int in_Level)
		{
			var upgradeConfig = GameParams.premiumItemDB.GetPermanentUpgradeItem(in_UpgradeType);
			if(upgradeConfig != null && upgradeConfig.levels != null)
			{
				int index = Mathf.Min(in_Level, upgradeConfig.levels.Length);
				m_Storage.Store(PERMANENT_UPGRADE_LEVEL + upgradeConfig.id, index);
				if(OnPermanentUpgradeUnlocked != null)
				{
					OnPermanentUpgradeUnlocked(in_UpgradeType, index);
				}
			}
		}

		public static int GetUnlockedPermanentUpgradeLevel(PermanentUpgradeType in_UpgradeType)
		{
			var upgradeConfig = GameParams.premiumItemDB.GetPermanentUpgradeItem(in_UpgradeType);
			return m_Storage.GetInt(PERMANENT_UPGRADE_LEVEL + upgradeConfig.id);
		}

		/// <summary>
		/// Level n maps to entry n-1 of the config. Level 0, or a stored value beyond the array,
		/// gives a new default entry.
		/// </summary>
		public static PermanentUpgradeItem.UpgradeLevelData GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType in_UpgradeType)
		{
			var upgradeConfig = GameParams.premiumItemDB.GetPermanentUpgradeItem(in_UpgradeType);
			int currentUpgradeLevel = GetUnlockedPermanentUpgradeLevel(in_UpgradeType);

			if(currentUpgradeLevel > 0 && currentUpgradeLevel <= upgradeConfig.levels.Length)
			{
				return upgradeConfig.levels[currentUpgradeLevel-1];
			}

			return new PermanentUpgradeItem.UpgradeLevelData();
		}

		public static bool IsRatingRequestShown()
		{
			return m_Storage.GetBool(RATING_REQUEST_SHOWN);
		}

		public static void SetRatingRequestShown(bool in_Value)
		{
			m_Storage.Store(RATING_REQUEST_SHOWN, in_Value);
		}

		public static bool IsRatingCompleted()
		{
			return m_Storage.GetBool(RATING_COMPLETED);
		}

		public static void SetRatingCompleted(bool in_Value)
		{
			m_Storage.Store(RATING_COMPLETED, in_Value);
		}

		public static bool IsRatingRewardCompleted()
		{
			return m_Storage.GetBool(RATING_REWARD_COMPLETED);
		}

		public static void SetRatingRewardCompleted(bool in_Value)
		{
			m_Storage.Store(RATING_REWARD_COMPLETED, in_Value);
		}

		/// <summary>
		/// Resets the counter first if the day has changed, so the first impression of a new day
		/// counts as 1.
		/// </summary>
		public static void IncreaseVideoAdImpressionCount()
		{
			UpdateVideoAdControlDate();

			int video_ad_impressions = m_Storage.GetInt(VIDEO_AD_IMPRESSIONS);
			
			++video_ad_impressions;

			Store(VIDEO_AD_IMPRESSIONS, video_ad_impressions);
		}

		public static int GetVideoAdImpressionCount()
		{
			UpdateVideoAdControlDate();
			return m_Storage.GetInt(VIDEO_AD_IMPRESSIONS);
		}

		/// <summary>
		/// Splits the stored string on '|'; an empty store yields one empty entry rather than an
		/// empty array.
		/// </summary>
		public static string[] GetPendingNewTechnologies()
		{
			string allPendingNewTechnologies = m_Storage.GetString(PENDING_NEW_TECHNOLOGIES);

			return allPendingNewTechnologies.Split('|');
		}

		/// <summary>
		/// Checks the raw string rather than splitting it, so it is false when nothing is queued.
		/// </summary>
		public static bool IsNewTechnologyAvailable()
		{
			return m_Storage.GetString(PENDING_NEW_TECHNOLOGIES).Length > 0;
		}

		/// <summary>
		/// Takes the oldest notice, since AddPendingNewTechnology appends to the end. With "A|B"
		/// stored it returns "A" and leaves "B". With nothing queued, the split yields one empty
		/// entry, so an empty string comes back.
		/// </summary>
		public static string PopPendingNewTechnology()
		{
			string[] newTech = GetPendingNewTechnologies();

			if(newTech != null && newTech.Length > 0)
			{
				RemovePendingNewTechnology(newTech[0]);
				return newTech[0];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Skips identifiers that are already queued, so each appears at most once; a separator is
		/// added only between entries.
		/// </summary>
		public static void AddPendingNewTechnology(string in_Identifier)
		{
			if(! IsInPendingNewTechnologies(in_Identifier))
			{
				string newTech = m_Storage.GetString(PENDING_NEW_TECHNOLOGIES);
				if(newTech.Length > 0)
				{
					newTech += "|";
				}
				newTech += in_Identifier;

				m_Storage.Store(PENDING_NEW_TECHNOLOGIES, newTech);
			}
		}

		/// <summary>
		/// Removes the first occurrence of the identifier and, when a '|' follows it, that
		/// separator too, so removing "A" from "A|B" leaves "B".
		/// </summary>
		private static void RemovePendingNewTechnology(string in_Identifier)
		{
			string allPendingTech = m_Storage.GetString(PENDING_NEW_TECHNOLOGIES);
			int index = allPendingTech.IndexOf(in_Identifier);
			int length = in_Identifier.Length;

			if(allPendingTech.Length > (index + length) && allPendingTech[index + length] == '|')
			{
				++length;
			}

			allPendingTech = allPendingTech.Remove(index, length);

			m_Storage.Store(PENDING_NEW_TECHNOLOGIES, allPendingTech);
		}

		/// <summary>
		/// Compares whole entries after splitting, so "A" does not match a queued "AB".
		/// </summary>
		private static bool IsInPendingNewTechnologies(string in_Identifier)
		{
			string[] pendingNewTechnologies = GetPendingNewTechnologies();

			if(pendingNewTechnologies != null && pendingNewTechnologies.Length > 0)
			{
				for(int i = 0; i < pendingNewTechnologies.Length; ++i)
				{
					if(pendingNewTechnologies[i].Equals(in_Identifier))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Compares today's date, as text, with the stored one. Any difference, including a first
		/// run with nothing stored, stores today and resets the impression count to 0.
		/// </summary>
		private static void UpdateVideoAdControlDate()
		{
			string video_ad_control_date = GetString(VIDEO_AD_CONTROL_DATE);
			string today = System.DateTime.Today.ToString();
			
			if(!today.Equals(video_ad_control_date))
			{
				// It is a new day, reset the impression control data
				Store(VIDEO_AD_CONTROL_DATE, today);
				Store(VIDEO_AD_IMPRESSIONS, 0);
			}
		}

		public static bool WasHoneyRunAdClicked()
		{
			return m_Storage.GetBool(HONEY_RUN_AD_CLICKED);
		}

		public static void SetHoneyRunAdClicked(bool in_Value)
		{
			m_Storage.Store(HONEY_RUN_AD_CLICKED, in_Value);
		}

		#region Storage Methods
		
		/// <summary>
		/// Serializes any type that XmlSerializer supports to an XML string and keeps it under
		/// in_ID through the string overload.
		/// </summary>
		private static void Store<T>(string in_ID, T in_Object)
		{
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
			System.IO.StringWriter stringWriter = new System.IO.StringWriter();
			System.Xml.XmlWriter xmlWrtier = System.Xml.XmlWriter.Create(stringWriter);
			serializer.Serialize(xmlWrtier, in_Object);
			Store(in_ID, stringWriter.ToString());
        }

		/// <summary>
		/// Reverses Store&lt;T&gt;. Missing or empty text returns false, with out_Object left at
		/// the type's default.
		/// </summary>
		private static bool GetObject<T>(string in_ID, out T out_Object)
        {
			out_Object = default(T);

            string xmlString = GetString(in_ID);
            if (!string.IsNullOrEmpty(xmlString))
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                System.IO.StringReader stringReader = new System.IO.StringReader(xmlString);
                System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);
                out_Object = (T)serializer.Deserialize(xmlReader);
                return true;
            }

			return false;
        }
        
        /// <summary>
        /// Public pass-throughs let other code use the same storage with its own keys.
        /// </summary>
        public static void Store(string in_ID, string in_Value)
		{
			m_Storage.Store(in_ID, in_Value);
		}
		
		public static void Store(string in_ID, bool in_Value)
        {
			m_Storage.Store(in_ID, in_Value);
		}
		
		public static void Store(string in_ID, int in_Value)
        {
			m_Storage.Store(in_ID, in_Value);
		}
		
		public static string GetString(string in_ID)
		{
			return m_Storage.GetString(in_ID);
		}

		public static bool GetBool(string in_ID)
        {
			return m_Storage.GetBool(in_ID);
		}

		public static int GetInt(string in_ID)
        {
			return m_Storage.GetInt(in_ID);
		}

		#endregion
	
		#endregion
	}
}
