/*
 * Places a facility on the hex grid and animates its construction, then spreads pollution outward.
 * Initialize positions the facility, turns its tile and the six tiles around it into blocked
 * Desert, and starts the build coroutine. That coroutine steps through the build-state objects one
 * at a time. After the last state, unless construction began at level 3 or automatic increase is
 * off, rings of growing radius are converted to polluted tile types, each preceded by a particle
 * burst toward its tiles. Static events report every build step and every new influence radius,
 * and an inspector flag can start the pollution through Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.SFX;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
    public class Facility : MonoBehaviour
    {
		/// <summary>
		/// Static events shared by all facilities; the Facility argument tells listeners which one
		/// raised them.
		/// </summary>
		public delegate void DelegateFacilityIncreaseInfluence(Facility in_Facility, int in_Range);
		public delegate void DelegateFacilityNextStateBuild(Facility in_Facility, int in_state);
        public static event DelegateFacilityNextStateBuild OnFacilityNextStateBuild;
        public static event DelegateFacilityIncreaseInfluence OnFacilityIncreaseInfluence;

        /// <summary>
        /// Stays zero until Initialize; GetCoords falls back to the world position while it is
        /// zero.
        /// </summary>
        private AxialCoords m_Coords;

        /// <summary>
        /// Ordered construction stages; index 3 also switches on the particle object.
        /// </summary>
        [SerializeField]
        private List<GameObject> m_BuildStates;

        [SerializeField]
        private GameObject m_PartileObject;

        [SerializeField]
        private Color m_ColorOne;

        [SerializeField]
        private Color m_ColorTwo;

        /// <summary>
        /// Inspector toggle that Update consumes once and resets.
        /// </summary>
        [SerializeField]
        private bool m_StartPollution;

	    private bool m_AutomaticPesiticideIncrease = true;

        /// <summary>
        /// Taken from the global facility parameters in Initialize.
        /// </summary>
        private int m_MaxRange;
        private float m_TimeToIncreaseInfluence;
        private float m_TimeToBuildState;

	    #region Unity Methods

	    void Update()
	    {
            if (m_StartPollution)
            {
                m_StartPollution = false;
                StartPesticide();
            }
	    }

	    #endregion Unity Methods

		#region Public Methods

        public AxialCoords GetCoords()
        {
            // A facility actually placed at axial zero also takes this path and converts its world
            // position instead.
            if (m_Coords == AxialCoords.zero) return Level.Instance().GetHexGrid().ConvertWorldCoordsToAxialCoords(transform.position);
            return m_Coords;
        }

        public void Initialize(FactoryData in_Data)
        {
            m_AutomaticPesiticideIncrease = in_Data.automaticPesticideIncrease;
            transform.position = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(in_Data.position);
            Level.Instance().GetHexGrid().AddBlockFlags(in_Data.position, BlockFlags.BLOCKED_BY_FACILITY);
            m_Coords = in_Data.position;

            m_MaxRange = GameParams.globalParameters.facilityParameters.infectRange;
            m_TimeToBuildState = GameParams.globalParameters.facilityParameters.timeToBuildState;
            m_TimeToIncreaseInfluence = GameParams.globalParameters.facilityParameters.timeToInfectIncrease;

            HexGrid grid = Level.Instance().GetHexGrid();
            grid.ReplaceHexTile(grid.GetHexTile(m_Coords), HexGridManager.Instance().CreateHexTile(HexTile.TileType.Desert), false);

            // The loop reads exactly indices 0 to 5, one for each neighbour in the radius-1 ring.
            List<AxialCoords> ringCoord = HexGridUtils.GetCoordRing(m_Coords, 1);
            for (int i = 0; i < 6; i++)
            {
                grid.ReplaceHexTile(grid.GetHexTile(ringCoord[i]), HexGridManager.Instance().CreateHexTile(HexTile.TileType.Desert), false);
                grid.AddBlockFlags(ringCoord[i], BlockFlags.BLOCKED_BY_FACILITY);
            }

            StartCoroutine(BuildFacitlity(in_Data));
        }
        /// <summary>
        /// Hides state 0, waits startDelay, then shows one state at a time from startLevel on,
        /// hiding the previous one. Each step after state 0 raises OnFacilityNextStateBuild and
        /// spawns DestroyTower FX. Each step waits m_TimeToBuildState times buildTimeFactor, so 2 s
        /// at a factor of 0.5 gives 1 s.
        /// </summary>
        private IEnumerator BuildFacitlity(FactoryData in_Data)
        {
            GameObject lastState = null;
            m_BuildStates[0].SetActive(false);
            yield return new WaitForSeconds(in_Data.startDelay);
            for(int i = in_Data.startLevel; i < m_BuildStates.Count; i++)
            {
                if (OnFacilityNextStateBuild != null && i > 0)
                {
                    OnFacilityNextStateBuild.Invoke(this, i);
                }

                GameObject state = m_BuildStates[i];
                if (lastState != null) lastState.SetActive(false);
                lastState = state;
                state.SetActive(true);
                AudioManager.PlaySound(SoundType.Game_Factory_ConstructionStep, transform.position);

                if (i > 0)
                {
                    FXManager.GetFXInstance(FXManager.FXTypes.DestroyTower, transform.position);
                }
                if (i == 3) m_PartileObject.SetActive(true);
                yield return new WaitForSeconds(m_TimeToBuildState * in_Data.buildTimeFactor);
            }
            AudioManager.PlaySound(SoundType.Game_Factory_ConstructionComplete, transform.position);
			// A facility that starts at level 3 never starts pollution from here; StartPesticide
			// or the inspector flag can still start it.
			if (in_Data.startLevel != 3)
			{
				OnBuildFacitlityFinished();
			}
        }
        /// <summary>
        /// Pollutes the centre tile, then walks i from m_MaxRange down to 0, infecting the ring at
        /// radius (m_MaxRange - i) + 2. With m_MaxRange 3 that gives radii 2, 3, 4 and 5, so the
        /// ring at radius 1 is not converted here. Every ring raises OnFacilityIncreaseInfluence
        /// and then waits the given interval.
        /// </summary>
        private IEnumerator IncreaseInfluence(float in_TimeToIncreaseInfluence)
        {
            Level.Instance().GetHexGrid().ReplaceHexTile(Level.Instance().GetHexGrid().GetHexTile(m_Coords), HexTile.TileType.PollutedDesert, false);
            for (int i = m_MaxRange; i >= 0; i--)
            {
                int influence = (m_MaxRange - i) + 2;

                StartCoroutine(InfectTiles(influence, 2.5f));

                if (OnFacilityIncreaseInfluence != null)
                {
                    OnFacilityIncreaseInfluence.Invoke(this, influence);
                }
                yield return new WaitForSeconds(in_TimeToIncreaseInfluence);
            }
        }
        /// <summary>
        /// Sends particles toward every tile in the ring, waits the lifetime minus 0.75 s (1.75 s
        /// for 2.5), then converts the tiles by type. Null tiles and types not listed stay as they
        /// are.
        /// </summary>
        private IEnumerator InfectTiles(int in_Radius, float in_StartLifeTime)
        {
            var tiles = Level.Instance().GetHexGrid().GetHexTileRing(m_Coords, in_Radius);
            for (int i = 0; i < tiles.Count; i++)
            {
                var tile = tiles[i];
                if (tile != null)
                {
                    var tilePosition = Level.Instance().GetHexGrid().ConvertOffsetCoordsToWorldCoords(OffsetCoords.FromAxialCoords(tile.coords));
                    StartCoroutine(EmitParticle(tilePosition, in_StartLifeTime, (tilePosition - transform.position)));
                }
            }

            yield return new WaitForSeconds(in_StartLifeTime - 0.75f);

            for (int i = 0; i < tiles.Count; i++)
            {
                var tile = tiles[i];
                if (tile != null)
                {
                    switch (tile.hexTileType)
                    {
                        case HexTile.TileType.Meadow:
                        case HexTile.TileType.Desert:
                        case HexTile.TileType.Field:
                            Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexTile.TileType.PollutedDesert, false);
                            break;
                        case HexTile.TileType.Forest:
                            Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexTile.TileType.PollutedForest, false);
                            break;
                        case HexTile.TileType.Mountain:
                            Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexTile.TileType.PollutedMountain, false);
                            break;
                        case HexTile.TileType.MountainBig:
                            Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexTile.TileType.PollutedMountainBig, false);
                            break;
                        case HexTile.TileType.Water:
                            Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexTile.TileType.PollutedWater, false);
                            break;
                    }  

                }
            }
        }

        /// <summary>
        /// Emits 12 particles, waiting 0.005 s between them. Each starts with a random horizontal
        /// offset of up to 0.5 units, 0.15 up, and half a unit toward the tile. Its velocity is a
        /// small upward push plus the direction divided by max(0.5, lifetime - 0.5), so at 2.5 the
        /// horizontal motion covers that distance in 2 s. Colours are a random blend of the two
        /// inspector colours.
        /// </summary>
        private IEnumerator EmitParticle(Vector3 in_TilePosition, float in_StartLifeTime, Vector3 in_Direction)
        {
            ParticleSystem ps = GetComponent<ParticleSystem>();
            for (int p = 0; p < 12; p++)
            {
                Vector3 ramdomVariation = new Vector3(Random.Range(-0.5f, 0.5f), 0.15f, Random.Range(-0.5f, 0.5f));
                ps.Emit(ramdomVariation + (in_Direction.normalized) * 0.5f, (Vector3.up * 0.125f * Random.Range(0.5f, 1.5f)) + in_Direction / Mathf.Max(0.5f, in_StartLifeTime - 0.5f), GetComponent<ParticleSystem>().startSize, in_StartLifeTime, Color.Lerp(m_ColorOne, m_ColorTwo, Random.Range(0.0f, 1.0f)));
                yield return new WaitForSeconds(0.005f);
            }
        }

        /// <summary>
        /// Uses a fixed 0.5 s interval rather than m_TimeToIncreaseInfluence; each call starts
        /// another independent spread.
        /// </summary>
        public void StartPesticide()
        {
            this.StartCoroutine(IncreaseInfluence(0.5f));
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Starts the spread only when FactoryData enabled automatic increase, using the configured
        /// interval.
        /// </summary>
        private void OnBuildFacitlityFinished()
        {
            try
            {
                if (m_AutomaticPesiticideIncrease)
                {
                    this.StartCoroutine(IncreaseInfluence(m_TimeToIncreaseInfluence));
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
        #endregion Private Methods
    }
}
