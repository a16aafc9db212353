/*
 * Holds a friendly unit's configured stats, prices, weapons and level, and derives its efficiency.
 * Initialise copies values from a FriendlyUnitAttributeContainer. OnEnabled subscribes to static
 * upgrade, tower and boost events, and OnDisabled removes those handlers. The boost and tower
 * handlers set two factors whose product is currentEfficiency, and each change raises
 * OnEfficiencyChanged. Changing the level recomputes the range of influence and raises
 * OnUnitLevelUp.
 */
namespace DorneBex.BaF.Units
{
	using UnityEngine;
	using System;
	using DorneBex.BaF.Game;
	using DorneBex.BaF.Config;

	public class FriendlyUnitData : UnitData
	{
		public delegate void DelegateEfficiencyChanged (float in_CurrentEfficiency);

		public delegate void DelegateUnitLevelUp (FriendlyUnitData in_UnitData, int in_NewLevel);

		public event DelegateUnitLevelUp OnUnitLevelUp;

		public event DelegateEfficiencyChanged OnEfficiencyChanged;

		/// <summary>
		/// Levels run from 0 to this value. Both LevelUp and the level setter refuse to go beyond
		/// it.
		/// </summary>
		public static readonly int MAX_LEVEL = 3;

		[SerializeField]
		protected ResourcePackage
			m_Price = new ResourcePackage ();
		
		[SerializeField]
		protected ResourcePackage
			m_EntirePrice = new ResourcePackage ();

		[SerializeField]
		protected float
			m_SustenanceCost;

		[SerializeField]
		protected bool
			m_IsBoostEnabled;

		[SerializeField]
		protected bool
			m_IsStarvationEnabled = true;

		[SerializeField]
		protected float
			m_RangeOfInfluence;

		[SerializeField]
		protected float
			m_TurnSpeed;

		[SerializeField]
		private float
			m_BoostFactor = 1;

		[SerializeField]
		private float
			m_NectarStarvationFactor = 1;

		[SerializeField]
		protected PrioritySetting
			m_PrioritySettings;

		[SerializeField]
		protected UnitManager.WeaponType
			m_WeaponType;
		
		[SerializeField]
		protected UnitManager.WeaponType
			m_SecondaryWeaponType;
		
		[SerializeField]
		protected int
			m_Level;

		protected WeaponAttributeContainer
			m_WeaponData;

		protected WeaponAttributeContainer
			m_SecondaryWeaponData;
		
		protected override void OnEnabled ()
		{
			base.OnEnabled ();

			// Each event is removed before being added, so repeated enables never double-subscribe
			// to these static events.
			DorneBex.BaF.Persistence.PersistenceManager.OnPermanentUpgradeUnlocked -= HandlePermanentUpgradeUnlocked;
			DorneBex.BaF.Persistence.PersistenceManager.OnPermanentUpgradeUnlocked += HandlePermanentUpgradeUnlocked;

			Tower.OnTowerActivated -= HandleTowerActivated;
			Tower.OnTowerActivated += HandleTowerActivated;

			Tower.OnTowerDeactivated -= HandleTowerDeactivated;
			Tower.OnTowerDeactivated += HandleTowerDeactivated;

			Level.OnBoostStarted -= HandleBoostStart;
			Level.OnBoostStarted += HandleBoostStart;

			Level.OnBoostEnded -= HandleBoostEnd;
			Level.OnBoostEnded += HandleBoostEnd;
		}

		protected override void OnDisabled ()
		{
			// Removing the handlers stops a disabled unit from reacting to the global events.
			base.OnDisabled ();

			DorneBex.BaF.Persistence.PersistenceManager.OnPermanentUpgradeUnlocked -= HandlePermanentUpgradeUnlocked;

			Tower.OnTowerActivated -= HandleTowerActivated;

			Tower.OnTowerDeactivated -= HandleTowerDeactivated;

			Level.OnBoostStarted -= HandleBoostStart;

			Level.OnBoostEnded -= HandleBoostEnd;
		}

		protected override void Initialise (CustomAttributeContainer in_UnitData)
		{
			base.Initialise (in_UnitData);

			// The level is reset to 0 on every initialisation, and the range of influence is set
			// to the base value below.
			m_Level = 0;

			var unitData = in_UnitData as FriendlyUnitAttributeContainer;
			// If the container is not a FriendlyUnitAttributeContainer, only the base
			// initialisation runs and these fields keep their previous values.
			if (unitData != null)
			{
				m_CurrentHealthPoints =
				m_MaxHealthPoints = unitData.health;

				m_SustenanceCost = unitData.sustenanceCost;
				m_RangeOfInfluence = unitData.rangeOfInfluence;
				m_TurnSpeed = unitData.turnSpeed;
				m_Price = unitData.price;
				// The entire price is the unit's own price plus its base unit's price. It is reset
				// first so that repeated initialisation does not accumulate. For example, nectar
				// 10 plus a base of 20 gives 30.
				m_EntirePrice.Reset ();
				m_EntirePrice.Add (unitData.price);

				m_PrioritySettings = unitData.prioritySettings;

				if (unitData.baseUnit != null)
				{
					m_EntirePrice.Add (unitData.baseUnit.price);
				}

				m_WeaponType = unitData.weaponType;
				m_WeaponData = GameParams.unitDB.GetWeaponData (m_WeaponType);
				m_SecondaryWeaponType = unitData.secondWeaponType;
				m_SecondaryWeaponData = GameParams.unitDB.GetWeaponData (m_SecondaryWeaponType);

				UpdateMovementSpeed ();

				// A unit created during an active boost missed the start event, so it applies the
				// boost factor now.
				if (Level.Instance () != null && Level.Instance ().IsBoosted () == true)
				{
					HandleBoostStart ();
				}
			}
		}

		public void LevelUp ()
		{
			// At MAX_LEVEL the call does nothing and raises no event.
			if (m_Level < MAX_LEVEL)
			{
				m_Level++;
				UpdateLevel ();
			}
		}

		protected void UpdateLevel ()
		{
			var unitData = m_AttributeContainer as DorneBex.BaF.Config.FriendlyUnitAttributeContainer;

			// The range of influence for the new level comes from the level progression, using the
			// base range as the starting value.
			m_RangeOfInfluence = unitData.levelProgression.rangeOfInfluence.GetValueAtLevel (m_Level, MAX_LEVEL, unitData.rangeOfInfluence);

			if (OnUnitLevelUp != null)
			{
				OnUnitLevelUp (this, m_Level);
			}
		}

		void UpdateMovementSpeed ()
		{
			// Only worker bees that have both an AI controller and a movement controller get a
			// speed change.
			if (m_Unit.unitType == UnitManager.UnitType.WorkerBee
				&& m_Unit.AIController != null && m_Unit.AIController.movementController != null)
			{
				var initialSpeed = (m_AttributeContainer as DorneBex.BaF.Config.FriendlyUnitAttributeContainer).movementSpeed;
				var speedLevelData = DorneBex.BaF.Persistence.PersistenceManager.GetUnlockedPermanentUpgradeLevelData (DorneBex.BaF.Premium.PermanentUpgradeType.BeeMovementSpeed);
				// The upgrade percentage is treated as a fraction. For example, a base speed of 2
				// with 0.25 gives a max speed of 2.5.
				m_Unit.AIController.movementController.maxSpeed = initialSpeed + initialSpeed * speedLevelData.percentage;
			}
		}

		#region Event Handlers

		void HandlePermanentUpgradeUnlocked (DorneBex.BaF.Premium.PermanentUpgradeType in_UpgradeType, int in_Level)
		{
			try
			{
				// Other upgrade types are ignored.
				if (in_UpgradeType == DorneBex.BaF.Premium.PermanentUpgradeType.BeeMovementSpeed)
				{
					UpdateMovementSpeed ();
				}
			}
			catch (Exception _e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException (_e);
			}
		}

		void HandleBoostEnd ()
		{
			try
			{
				// Resets the boost factor to 1, so efficiency then depends only on the starvation
				// factor.
				m_BoostFactor = 1;
				if (OnEfficiencyChanged != null)
				{
					OnEfficiencyChanged (currentEfficiency);
				}
			}
			catch (Exception _e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException (_e);
			}
		}

		void HandleBoostStart ()
		{
			try
			{
				// For example, a boost rate factor of 1.5 with a starvation factor of 1 gives an
				// efficiency of 1.5.
				m_BoostFactor = GameParams.globalParameters.waterParameters.boostRateFactor;
				if (OnEfficiencyChanged != null)
				{
					OnEfficiencyChanged (currentEfficiency);
				}
			}
			catch (Exception _e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException (_e);
			}
		}

		void HandleTowerDeactivated (Tower _tower)
		{
			try
			{
				// Tower events are static and reach every friendly unit. Only the unit whose own
				// Unit is that tower reacts.
				if (_tower == m_Unit)
				{
					// For example, a starvation factor of 0.5 during a 1.5 boost gives an
					// efficiency of 0.75.
					m_NectarStarvationFactor = GameParams.globalParameters.nectarStarvationFactor;
					if (OnEfficiencyChanged != null)
					{
						OnEfficiencyChanged (currentEfficiency);
					}
				}
			}
			catch (Exception _e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException (_e);
			}
		}

		void HandleTowerActivated (Tower _tower)
		{
			try
			{
				if (_tower == m_Unit)
				{
					m_NectarStarvationFactor = 1;
					if (OnEfficiencyChanged != null)
					{
						OnEfficiencyChanged (currentEfficiency);
					}
				}
			}
			catch (Exception _e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException (_e);
			}
		}
		#endregion

		#region Properties
		public ResourcePackage price { get { return m_Price; } }

		public ResourcePackage entirePrice { get { return m_EntirePrice; } }

		public ResourcePackage sellValue { 
			get {
				// Each resource sells for half of the entire price. For example, an entire price
				// of 30 nectar sells for 15.
				float factor = 0.5f;
				return new ResourcePackage (m_EntirePrice.nectar * factor,
					m_EntirePrice.pollen * factor,
					m_EntirePrice.water * factor,
					m_EntirePrice.honeyDew * factor); 
			}
		}

		public float sustenanceCost { get { return m_SustenanceCost; } }

		public bool isBoostEnabled { get { return m_IsBoostEnabled; } }

		public bool isStarvationEnabled { get { return m_IsStarvationEnabled; } }

		public float turnSpeed { get { return m_TurnSpeed; } }

		public float rangeOfInfluence {
			get { return m_RangeOfInfluence; }
			set { m_RangeOfInfluence = value; }
		}

		public UnitManager.WeaponType weaponType { get { return m_WeaponType; } }

		public UnitManager.WeaponType secondaryWeaponType { get { return m_SecondaryWeaponType; } }

		public WeaponAttributeContainer weaponData { get { return m_WeaponData; } }

		public WeaponAttributeContainer secondaryWeaponData { get { return m_SecondaryWeaponData; } }

		public int level {
			get { return m_Level; }
			set {
				// Out-of-range values are ignored. Unlike LevelUp, setting the current level again
				// still raises OnUnitLevelUp.
				if (value >= 0 && value <= MAX_LEVEL) {
					m_Level = value;
					UpdateLevel ();
				}
			}
		}

		public PrioritySetting prioritySettings { get { return m_PrioritySettings; } }

		public float currentEfficiency { get { return m_BoostFactor * m_NectarStarvationFactor; } }

		/// <summary>
		/// Returns the boost factor alone, without the starvation factor.
		/// </summary>
		public float currentBoostFactory { get { return m_BoostFactor; } }

		public float currentNectarStarvationFactor { get { return m_NectarStarvationFactor; } }

		#endregion
	}
}
