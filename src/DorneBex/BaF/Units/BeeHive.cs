/*
 * Sets up and maintains the bee hive building. When a level loads, it spawns one honey pot per
 * maximum health point under preset anchors. It also turns the six hex tiles around the hive into
 * tower tiles and blocks three of them in the path finder. After that, Level events drive it:
 * health changes hide or restore pots, infection changes toggle the Infection effect, and level
 * completion may play a firework. The static instance is set whenever a hive is enabled, and all
 * Level subscriptions are added in OnEnabled and removed in OnDisabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DorneBex.Utils;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units
{
	public class BeeHive : Building 
	{
		/// <summary>
		/// Holds the most recently enabled hive; Instance returns null until one has been enabled.
		/// </summary>
		private static BeeHive g_Instance = null;
		public static BeeHive Instance()
		{
			return g_Instance;
		}

        [SerializeField]
		private GameObject m_Scorpion;

        [SerializeField]
		private GameObject m_HoneyPotPrefab;

        [SerializeField]
		private GameObject[] m_HoneyPotAnchors;

        [SerializeField]
		private ParticleSystem m_FireWork;

		private GameObject[] m_HoneyPots;

        private Infection m_InfectionFX;

		protected override void OnEnabled()
		{
			base.OnEnabled();

            g_Instance = this;

            m_InfectionFX = GetComponent<Infection>();

			// Removing before adding keeps a handler from being subscribed twice when the hive is
			// enabled again.
			Level.OnLevelLoaded -= this.OnLevelLoaded;
			Level.OnLevelLoaded += this.OnLevelLoaded;

			Level.OnHealthPointsChanged -= this.OnHealthPointsChanged;
			Level.OnHealthPointsChanged += this.OnHealthPointsChanged;

			Level.OnHiveInfectionStateChanged -= this.OnInfectionStateChange;
			Level.OnHiveInfectionStateChanged += this.OnInfectionStateChange;

			if(UnitManager.Instance() != null)
				UnitManager.Instance().RegisterBuilding(this);

            Level.OnLevelCompleted -= this.HandleLevelCompleted;
            Level.OnLevelCompleted += this.HandleLevelCompleted;
		}

		protected override void OnDisabled()
		{
			base.OnDisabled();

			Level.OnLevelLoaded -= this.OnLevelLoaded;
			Level.OnLevelCompleted -= this.HandleLevelCompleted;
			Level.OnHealthPointsChanged -= this.OnHealthPointsChanged;
			Level.OnHiveInfectionStateChanged -= this.OnInfectionStateChange;

			if(UnitManager.Instance() != null)
				UnitManager.Instance().DeregisterBuilding(this);

			// Destroys the pots made by the last level load; the array reference itself is kept.
			DestroyHoneyPots();
		}

        public UnityEngine.GameObject[] honeyPots
		{
			get { return m_HoneyPots; }
		}

		protected override void OnStart () 
		{
			base.OnStart();
		}
		
	
		protected override void OnUpdate() 
		{
			base.OnUpdate();
		}

        public float GetResourceCapacity(DorneBex.BaF.Game.FieldResource.ResourceType in_Type)
        {
            return unitData.resources.GetResourceCapacity(in_Type);
        }

        protected override void UnitEnteredRange(Unit in_Unit)
		{
			base.UnitEnteredRange(in_Unit);
		}

		/// <summary>
		/// Builds one pot per maximum health point, each parented to the anchor with the same index
		/// and reset to the anchor origin at unit scale. Existing pots are destroyed first, so a
		/// second level load does not leave duplicates.
		/// </summary>
		private void CreateHoneyPots()
		{
			DestroyHoneyPots();

			int honeyPotAmount = Level.Instance().maxHealthPoints;
			m_HoneyPots = new GameObject[honeyPotAmount];

            for (int i = 0; i < m_HoneyPots.Length; i++)
			{
				Transform honeyPot = Instantiate(m_HoneyPotPrefab.transform);
                honeyPot.parent = m_HoneyPotAnchors[i].transform;
				honeyPot.localPosition = Vector3.zero;
				honeyPot.localScale = Vector3.one;

				m_HoneyPots[i] = honeyPot.gameObject;
			}

		}

		private void DestroyHoneyPots()
		{
			if (m_HoneyPots != null)
			{
				for (int i = 0; i < m_HoneyPots.Length; i++)
				{
					Destroy(m_HoneyPots[i]);
				}
			}
		}

		public void InstantiateScorpion()
		{
			Instantiate(m_Scorpion, transform.position, Quaternion.identity);
		}

		private void OnLevelLoaded()
		{
            try
			{
				CreateHoneyPots();
				HexGrid grid = Level.Instance().GetHexGrid();

                // A zero coordinate is treated as unset, so the hive's grid position is derived
                // from its world position.
                if (m_Coords == AxialCoords.zero)
				{
					m_Coords = grid.ConvertWorldCoordsToAxialCoords(transform.position);
				}


				List<AxialCoords> ring = HexGridUtils.GetCoordRing(m_Coords, 1);

				// Replace tiles around Hive with Tower tiles
				for (int i = 0; i < 6; i++)
				{
					grid.ReplaceHexTile(
						grid.GetHexTile(ring[i]),
						HexGridManager.Instance().CreateHexTile(HexTile.TileType.Tower),
						false
						);
                    
					// Only ring entries 2, 3 and 4 get the hive block flag; the other three tower
					// tiles are replaced without it.
					if (i == 2 || i == 3 || i == 4)
						grid.GetPathFinder().AddBlockFlags(ring[i], BlockFlags.BLOCKED_BY_HIVE);
				}

			}
			catch(System.Exception e) 
			{
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Walks pots from last to first, hiding those whose 1-based index exceeds the new amount
		/// and reactivating anchors below it. Example: with five pots and a new amount of 3, pots
		/// at index 4 and 3 hide; if the amount later rises to 4, anchor 3 is reactivated since 4
		/// &gt; 3.
		/// </summary>
		private void OnHealthPointsChanged(int in_NewAmount, int in_MaxAmount)
		{
			try
			{
				for (int i = m_HoneyPots.Length-1; i >= 0; i--) 
				{
					if(m_HoneyPotAnchors[i].activeSelf && (i+1) > in_NewAmount)
					{
						Animator animator = m_HoneyPots[i].GetComponent<Animator>();
						// Hide is only triggered from the Idle state, so a pot already leaving
						// Idle gets no second trigger or deactivation coroutine.
						if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
						{
							animator.SetTrigger("Hide");
							StartCoroutine(DeactivateHoneyPotDelayed(m_HoneyPotAnchors[i], 1.0f));
						}
					}
					
					if(!m_HoneyPotAnchors[i].activeSelf && (in_NewAmount > i))
					{
						m_HoneyPotAnchors[i].SetActive(true);
					}
				}
			}
			catch(System.Exception e) 
			{
				ExceptionHandler.HandleException(e);
			}
		}

        private void HandleLevelCompleted()
        {
            try
            {
                // The firework only plays when the current level file asks for it.
                if (Level.Instance().CurrentLevelFile.firework)
                {
                    m_FireWork.Play();
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Turns the anchor, and with it the pot parented under it, inactive after the delay,
        /// giving the Hide animation that long to play.
        /// </summary>
        IEnumerator DeactivateHoneyPotDelayed(GameObject in_Anchor, float in_Delay)
        {
            yield return new WaitForSeconds(in_Delay);
            in_Anchor.SetActive(false);
        }



		private void OnInfectionStateChange(bool in_NewValue)
		{
			try {
                m_InfectionFX.Show(in_NewValue);
			}
			catch(System.Exception e) 
			{
				ExceptionHandler.HandleException(e);
			}

		}
	}
}
