/*
 * Runs one pesticide cloud placed by Initialise on a hex. It gathers up to 10 connected Field
 * tiles starting at the hit tile, marks them BLOCKED_BY_PESTICIDE on the hex grid, and emits one
 * particle above each tile at the particle system's emission rate. When the lifetime runs out,
 * emission stops, the flags are removed and the object destroys itself 5 seconds later, giving the
 * particles already emitted time to play out. Until Initialise runs, the position list is empty
 * and nothing is emitted.
 */
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DorneBex.BaF.Game
{
    public class PesticideCloudController : MonoBehaviour
    {
        /// <summary>
        /// The default is replaced in Initialise by pesticideLifeTime from the global pesticide
        /// parameters.
        /// </summary>
        [SerializeField]
        float m_LifeTime = 60f;

        List<AxialCoords> m_EmitCoords = new List<AxialCoords>();
        List<Vector3> m_EmitPositions = new List<Vector3>();

        /// <summary>
        /// Replaced in Initialise by 1 / emissionRate; a rate of 20 gives 0.05 seconds.
        /// </summary>
        float m_EmitInterval = 1f;
        float m_EmitTimer = 0f;

        ParticleSystem m_ParticleSystem;
        bool m_Emit = true;

        HexGrid m_HexGrid;

        // Use this for initialization
        void Start()
        {
            m_ParticleSystem = GetComponentInChildren<ParticleSystem>();
            m_HexGrid = Level.Instance().GetHexGrid();
        }

        void Update()
        {
            m_LifeTime -= Time.deltaTime;
            // m_Emit makes this cleanup run once: the flags are removed a single time and the
            // object is destroyed 5 seconds later.
            if(m_LifeTime <= 0 && m_Emit)
            {
                m_Emit = false;
                RemoveBlockFlags();
                Destroy(gameObject, 5f);
            }

            if (m_Emit)
            {
                m_EmitTimer -= Time.deltaTime;
                if (m_EmitTimer <= 0)
                {
                    EmitParticles();
                    m_EmitTimer = m_EmitInterval;
                }
            }
        }

        public void Initialise(AxialCoords in_Coords)
        {
            m_ParticleSystem = GetComponentInChildren<ParticleSystem>();
            m_HexGrid = Level.Instance().GetHexGrid();

            transform.position = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(in_Coords);

            FindEmitCoords(in_Coords, ref m_EmitCoords);
            m_EmitPositions = ConvertToEmitPositions(m_EmitCoords);

            // An emission rate of 0 makes the interval infinite, so the timer never reaches 0 and
            // Update never emits.
            m_EmitInterval = 1f / m_ParticleSystem.emissionRate;
            m_EmitTimer = m_EmitInterval;

            PesticideParameters pesticideParams = GameParams.globalParameters.pesticideParameters;
            m_LifeTime = pesticideParams.pesticideLifeTime;

            SetBlockFlags();
        }

        /// <summary>
        /// Depth-first fill that seeds the list with the start tile whatever its type. It then adds
        /// each neighbour that is a Field tile and not yet listed (matched by q and r) and recurses
        /// from it. It stops adding once the list holds 10 coords.
        /// </summary>
        void FindEmitCoords(AxialCoords in_Coords, ref List<AxialCoords> in_EmitCoords)
        {
            if (in_EmitCoords.Count == 0)
                in_EmitCoords.Add(in_Coords);
            
            AxialCoords[] neighborCoords = AxialCoords.GetAllNeighborCoords(in_Coords);

            for(int i = 0; i < neighborCoords.Length; i++)
            {
                // A neighbour at AxialCoords.zero is never considered.
                if(neighborCoords[i] != AxialCoords.zero)
                {
                    HexTile tile = m_HexGrid.GetHexTile(neighborCoords[i]);

                    if (tile != null && tile.hexTileType == HexTile.TileType.Field && in_EmitCoords.Count < 10 && !in_EmitCoords.Any(x => x.q == neighborCoords[i].q && x.r == neighborCoords[i].r))
                    {
                        in_EmitCoords.Add(neighborCoords[i]);
                        FindEmitCoords(neighborCoords[i], ref in_EmitCoords);
                    }
                }
            }
        }

        List<Vector3> ConvertToEmitPositions(List<AxialCoords> in_EmitCoords)
        {
            List<Vector3> result = new List<Vector3>();

            for(int i = 0; i < in_EmitCoords.Count; i++)
            {
                // Each emit point sits 0.5 units above the tile centre.
                result.Add(m_HexGrid.ConvertAxialCoordsToWorldCoords(in_EmitCoords[i]) + new Vector3(0f, 0.5f, 0f));
            }

            return result;
        }

        void EmitParticles()
        {
            for(int i = 0; i < m_EmitPositions.Count; i++)
            {
                // The single particle system is moved to each point in turn, so one system emits
                // over all the tiles.
                m_ParticleSystem.transform.position = m_EmitPositions[i];
                m_ParticleSystem.Emit(1);
            }
        }

        void SetBlockFlags()
        {
            for (int i = 0; i < m_EmitCoords.Count; i++)
            {
                // The same list is used in RemoveBlockFlags, so removal clears exactly the tiles
                // flagged here.
                m_HexGrid.AddBlockFlags(m_EmitCoords[i], BlockFlags.BLOCKED_BY_PESTICIDE);
            }
        }

        void RemoveBlockFlags()
        {
            for (int i = 0; i < m_EmitCoords.Count; i++)
            {
                m_HexGrid.RemoveBlockFlags(m_EmitCoords[i], BlockFlags.BLOCKED_BY_PESTICIDE);
            }
        }
    } //End class
} //End namespace
