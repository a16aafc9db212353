/*
 * Collects the event names and parameter keys used with Unity Analytics, and forwards custom
 * events through one static method. Callers pass an EVENT constant together with a dictionary
 * keyed by PARAMETER constants. The component also carries an inspector-set tracking flag, exposed
 * read-only through trackingEnabled. CustomEvent does not read that flag, so every call is passed
 * to Analytics whether or not the flag is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace DorneBex.BaF.UnityServices
{
    public class UnityAnalyticsIntegration : MonoBehaviour
    {
        /// <summary>
        /// These strings are the event names Unity Analytics records. Changing a value makes later
        /// events count under the new name, separate from earlier ones, while renaming the C# field
        /// changes nothing in the data. They are static readonly rather than const, so other code
        /// reads the current value at run time instead of a copy baked in at compile time.
        /// </summary>
        public static readonly string EVENT_LEVEL_STARTED = "LevelStarted";
        public static readonly string EVENT_LEVEL_COMPLETED = "LevelCompleted";
        public static readonly string EVENT_LEVEL_FAILED = "LevelFailed";
        public static readonly string EVENT_LEVEL_RESTARTED = "LevelRestarted";
        public static readonly string EVENT_TOWER_UPGRADE_UNLOCKED = "TowerUpgradeUnlocked";
        public static readonly string EVENT_PERMANENT_UPGRADE_UNLOCKED = "PermanentUpgradeUnlocked";
        public static readonly string EVENT_CAGE_OPENED_WITH_BEE = "CageOpenedWithBee";
        public static readonly string EVENT_CAGE_OPENED_WITH_LOCKPICK = "CageOpenedWithLockpick";
        public static readonly string EVENT_TOWER_BUILT = "TowerBuilt";
        public static readonly string EVENT_TOWER_UPGRADED = "TowerUpgraded";
        public static readonly string EVENT_TOWER_LEVELED = "TowerLeveled";
        public static readonly string EVENT_HONEY_DEW_PURCHASED = "HoneyDewPurchased";
        public static readonly string EVENT_KEYS_PURCHASED = "KeysPurchased";
        public static readonly string EVENT_DUNG_BEETLE_BALL_PURCHASED = "DungBallPurchased";
        public static readonly string EVENT_BLACK_NINJA_WASP_PURCHASED = "BlackNinjaWaspPurchased";
        public static readonly string EVENT_WORKER_BEE_BUILT = "WorkerBeeBuilt";
        public static readonly string EVENT_TOWER_DESTROYED = "TowerDestroyed";
        public static readonly string EVENT_BLACK_NINJA_WASP = "BlackNinjaWaspUsed";
        public static readonly string EVENT_DUNG_BEETLE_BALL = "DungBallUsed";
        public static readonly string EVENT_WORKER_COOLDOWN_SKIPPED = "WorkerCooldownSkipped";
        public static readonly string EVENT_DUNG_BEETLE_COOLDOWN_SKIPPED = "DungBeetleCooldownSkipped";
        public static readonly string EVENT_BLACK_NINJA_WASP_COOLDOWN_SKIPPED = "BlackNinjaWaspCooldownSkipped";
        public static readonly string EVENT_TOWER_UPGRADE_RESEARCH_TIME_SKIPPED = "TowerUpgradeResearchTimeSkipped";
        public static readonly string EVENT_PERMANENT_UPGRADE_RESEARCH_TIME_SKIPPED = "PermanentUpgradeResearchTimeSkipped";
        public static readonly string EVENT_WATER_BOOST_ACTIVATED = "WaterBoostActivated";
        public static readonly string EVENT_DEVICE_REBOOT = "DeviceReboot";
        public static readonly string EVENT_WORKER_BEE_CAPTURED = "WorkerBeeCaptured";
        public static readonly string EVENT_SPECIAL_TASK_COMPLETED = "SpecialTaskCompleted";
        public static readonly string EVENT_HONEY_RUN_AD_CLICKED = "SpecialTaskCompleted";
        public static readonly string EVENT_WAVE_STARTED = "WaveStarted";
        public static readonly string EVENT_SECOND_CHANCE_USED = "SecondChanceUsed";
        public static readonly string EVENT_WATCHED_AD_FOR_HONEYDEW = "WatchedAdForHoneyDew";

        /// <summary>
        /// Keys for the parameter dictionary passed to CustomEvent. The dictionary values are typed
        /// object, so numbers, strings and flags can go in under these keys, for example a level's
        /// id under LevelID.
        /// </summary>
        public static readonly string PARAMETER_LEVEL_ID = "LevelID";
        public static readonly string PARAMETER_TOWER_TYPE = "TowerType";
        public static readonly string PARAMETER_TOWER_LEVEL = "TowerLevel";
        public static readonly string PARAMETER_WAVE_INDEX = "WaveIndex";
        public static readonly string PARAMETER_SUBWAVE_INDEX = "SubwaveIndex";
        public static readonly string PARAMETER_TOWER_UPGRADE_TYPE = "TowerUpgradeType";
        public static readonly string PARAMETER_PERMANENT_UPGRADE_TYPE = "PermanentUpgradeType";
        public static readonly string PARAMETER_PERMANENT_UPGRADE_LEVEL = "PermanentUpgradeLevel";
        public static readonly string PARAMETER_HONEY_DEW_PACKAGE_ID = "HoneyDewPackageID";
        public static readonly string PARAMETER_LOCKPICK_PACKAGE_ID = "HoneyDewPackageID";
        public static readonly string PARAMETER_LEVEL_PROGRESS = "LevelProgress";
        public static readonly string PARAMETER_AMOUNT = "Amount";
        public static readonly string PARAMETER_ACTIVE_TOWER_RATIO = "ActiveTowers";
        public static readonly string PARAMETER_WATCHED_AD = "WatchedAd";
        public static readonly string PARAMETER_SPENT_HONEY_DEW = "SpentHoneyDew";
        public static readonly string PARAMETER_WATCHED_AD_COMPLETELY = "WatchedAdCompletely";
        public static readonly string PARAMETER_SKIPPED_AD = "CancelledAd";

        /// <summary>
        /// Read-only view of the inspector flag; no code in this class changes it at run time.
        /// </summary>
        public bool trackingEnabled { get { return m_IsTrackingEnabled; } }

        /// <summary>
        /// SerializeField lets the inspector set this private flag on each instance of the
        /// component in a scene.
        /// </summary>
        [SerializeField]
        private bool m_IsTrackingEnabled;

        private void Start()
        {
            if(m_IsTrackingEnabled)
            {
            }
        }

        /// <summary>
        /// Static, so callers need no reference to the component. The event name and dictionary go
        /// straight to Analytics.CustomEvent, and this method returns nothing, so callers get no
        /// result back from the call.
        /// </summary>
        public static void CustomEvent(string in_Event, Dictionary<string, object> in_Parameters)
        {
            Analytics.CustomEvent(in_Event, in_Parameters);
        }
    }
}
