/*
 * Holds designer-tuned balancing values in one asset: level-up price multipliers, tower category
 * colours, harvest settings per resource, parameter blocks for facilities, pesticide, water,
 * worker bees and scorpions, HoneyDew conversion rates and the demo limit. The fields are private
 * and serialized, so the inspector edits them while code reads them through getters. Lookups by
 * resource type or tower category scan their collections in order and return the first match or
 * null. HarvestParameters and TowerCategoryData are the plain per-entry records those lookups
 * return.
 */
namespace DorneBex {
	using System.Collections.Generic;

	using UnityEngine;

	using BaF.Game;
	using BaF.Config;
	using BaF.Units;

	/// <summary>
	/// ScriptableObject that defines general parameters used for the gameplay.
	/// </summary>
	public class GlobalParameters : ScriptableObject {
		//---------------------------------------------------------------------
		// Members
		//---------------------------------------------------------------------
		[SerializeField]
		private float[] m_LevelUpPrices;

		[SerializeField]
		private TowerCategoryData[] m_TowerCategories;

		/// <summary>
		/// GetHarvestParameters returns the first entry for a resource type, so any later entry
		/// with the same type is ignored.
		/// </summary>
		[Tooltip("Parameters for harvesting and availability of each resource type.")]
		[SerializeField]
		private List<HarvestParameters> m_HarvestParameters = new List<HarvestParameters>();

		[SerializeField]
		private FacilityParameters m_FacilityParameters = new FacilityParameters();

		[SerializeField]
		private PesticideParameters m_PesticideParameters = new PesticideParameters();

		[SerializeField]
		private ResourcePackage m_ScorpionCosts = new ResourcePackage();

		[SerializeField]
		private WaterParameters m_WaterParameter = new WaterParameters();

		[SerializeField]
		private WorkerBeeParameters m_WorkerBeeParameters = new WorkerBeeParameters();

		[SerializeField]
		private ScorpionParameters m_ScorpionParameters = new ScorpionParameters();

		/// <summary>
		/// Multiplied by the remaining research seconds to price a research skip, with a minimum of
		/// 1.
		/// </summary>
		[SerializeField]
		private float m_ResearchTimeToHoneyDewConversion = 0.05f;

		[SerializeField]
		private float m_WaveTimeToHoneyDewConversion = 0.05f;

		/// <summary>
		/// The only field with a setter, so it can be changed at runtime as well as in the
		/// inspector.
		/// </summary>
		[SerializeField]
		private string m_AppVersion;

		[SerializeField]
		private float m_NectarStarvationFactor = 0.5f;

		[SerializeField]
		private int m_DemoEndLevel = 4;

		//---------------------------------------------------------------------
		// Getter
		//---------------------------------------------------------------------
		/// <summary>
		/// Returns the respective resource price to complete a specific level up.
		/// </summary>
		/// <param name="in_UnitType">The unit type.</param>
		/// <param name="in_NewLevel">The level of the unit after the upgrade.</param>
		public ResourcePackage GetLevelUpPrice(UnitManager.UnitType in_UnitType, int in_NewLevel) {
			ResourcePackage resoucePackage = new ResourcePackage();
			// The new level maps to index new level - 1 of the multiplier array, and the
			// multiplier is scaled by the unit's base price. With multipliers {1, 1.5, 2}, new
			// level 2 and base price 40, index 1 gives 60 pollen. Level 0, or a level past the
			// array, returns null. Only pollen is set; the other resources keep their
			// ResourcePackage defaults.
			int levelUpIndex = in_NewLevel - 1;
			
            if(levelUpIndex < 0 || levelUpIndex >= m_LevelUpPrices.Length) {
            	resoucePackage = null;
            }
            else {
				resoucePackage.pollen  = m_LevelUpPrices[levelUpIndex] * GameParams.unitDB.GetPriceForBaseUnit(in_UnitType);
			}

			return resoucePackage;
		}

		/// <summary>
		/// Gets the respective global harvest parameters.
		/// </summary>
		/// <param name="in_ResourceType">The resource type.</param>
		public HarvestParameters GetHarvestParameters(FieldResource.ResourceType in_ResourceType) {
			// Returns null when no entry exists for the type, so callers must handle a missing
			// resource.
			for (int i = 0; i < m_HarvestParameters.Count; i++) {
				if (m_HarvestParameters[i].resourceType == in_ResourceType) {
					return m_HarvestParameters[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the facility parameters.
		/// </summary>
		public FacilityParameters facilityParameters {
			get { return m_FacilityParameters; }
		}

		/// <summary>
		/// Gets the global settings for tower categories.
		/// </summary>
		public TowerCategoryData GetTowerCategoryData(UnitManager.TowerCategory in_TowerCategory) {
			// A linear scan with the first match winning; null when the category has no entry.
			for (int i = 0; i < m_TowerCategories.Length; i++) {
				if (m_TowerCategories[i].type == in_TowerCategory) {
					return m_TowerCategories[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the worker bee parameters.
		/// </summary>
		public WorkerBeeParameters workerBeeParameters {
			get { return m_WorkerBeeParameters; }
		}

		/// <summary>
		/// Gets the pesticide parameters.
		/// </summary>
		public PesticideParameters pesticideParameters {
			get { return m_PesticideParameters; }
		}

		/// <summary>
		/// Gets the price for a scorpion.
		/// </summary>
		public ResourcePackage scorpionPrice {
			get { return m_ScorpionCosts; }
		}

		/// <summary>
		/// Gets the water harvest parameters.
		/// </summary>
		public WaterParameters waterParameters {
			get { return m_WaterParameter; }
		}

		/// <summary>
		/// Gets the parameters for the action scorpion.
		/// </summary>
		public ScorpionParameters scorpionParameters {
			get { return m_ScorpionParameters; }
		}

		/// <summary>
		/// The conversion rate between HoneyDew and remaining research time. The higher the more HoneyDew is needed.
		/// </summary>
		public float researchTimeToHoneyDewConversionRate {
			// Read by the research skip pricing; a higher value makes every remaining second cost
			// more HoneyDew.
			get { return m_ResearchTimeToHoneyDewConversion; }
		}

		/// <summary>
		/// The conversion rate between HoneyDew and remaining wave time.
		/// </summary>
		public float waveTimeToHoneyDewConversionRate {
			get { return m_WaveTimeToHoneyDewConversion; }
		}

		/// <summary>
		/// Gets or sets the application version.
		/// </summary>
		public string appVersion {
			get { return m_AppVersion; }
			set { m_AppVersion = value; }
		}

		/// <summary>
		/// Gets the nectar starvation factor.
		/// </summary>
		public float nectarStarvationFactor {
			get { return m_NectarStarvationFactor; }
		}

		/// <summary>
		/// The chapter number which is the last of the demo version.
		/// </summary>
		public int demoEndLevel {
			get { return m_DemoEndLevel; }
		}
	}

	[System.Serializable]
	public class HarvestParameters {
		//---------------------------------------------------------------------
		// Members
		//---------------------------------------------------------------------
		public FieldResource.ResourceType	resourceType;

		[Tooltip("Can this resource be harvested indefinitely?")]
		public bool				isInfinite;

		/// <summary>
		/// The Range attribute only limits the inspector slider; values set from code are not
		/// clamped.
		/// </summary>
		[Range(0, 50)]
		[Tooltip("The initial amount of resources available on each containing hex tile.")]
		public float			initialResourceAmount;

		[Tooltip("Time in seconds needed for one single harvest.")]
		public float			harvestTime;

		/// <summary>
		/// Like the other ranges, the limit from 0 to 1 applies only in the inspector, and the
		/// default of 1 allows the whole initial amount at once.
		/// </summary>
		[Range(0, 1)]
		[Tooltip("How much of the initial resource amount can be harvested at once.")]
		public float			resourceYieldPerHarvest = 1f;

		public Color			color;
		public Color 			outlineColor;
	}

	[System.Serializable]
	public class TowerCategoryData {
		//---------------------------------------------------------------------
		// Members
		//---------------------------------------------------------------------
		public UnitManager.TowerCategory	type;
		/// <summary>
		/// These colours are picked per category through GetTowerCategoryData.
		/// </summary>
		public Color						color;
		public Color						hexButtonColor;
		public Color						iconColor;
	}
}
