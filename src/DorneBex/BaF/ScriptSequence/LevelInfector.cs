/*
 * Plays a timed pollution sweep across the hex grid, starting from Start. It launches one column
 * after another, from index 0 up to m_MaxWidth - 1, every m_TimeBetweenInfection seconds. For each
 * column, particles fly from the column-0 tile of every row towards that row's target tile.
 * Shortly before the particles' lifetime ends, each target tile is replaced by its polluted
 * variant. Column coroutines overlap, so several waves can be in flight at once.
 */
using UnityEngine;
using System.Collections;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;
using System.Collections.Generic;

namespace DorneBex.BaF.ScriptSequence
{
    public class LevelInfector : MonoBehaviour
    {
        [SerializeField]
        Color m_ColorOne;
        [SerializeField]
        Color m_ColorTwo;
        [SerializeField]
        int m_MaxWidth = 10;
        [SerializeField]
        float m_TimeBetweenInfection = 2.0f;

        public LevelInfector()
        {
        }

        void Start()
        {
            StartCoroutine(StartInfection());
        }
        
        IEnumerator StartInfection()
        {
            for (int i = 0; i < m_MaxWidth; i++)
            {
                // Each column runs in its own coroutine, so the spacing between columns is not
                // held up by the particle flight. With the defaults of 10 columns 2 s apart, the
                // last column starts 18 s after Start.
                StartCoroutine(InfectTiles(i, 2.5f));
                yield return new WaitForSeconds(m_TimeBetweenInfection);
            }
        }

        IEnumerator InfectTiles(int in_Width, float in_StartLifeTime)
        {
            List<HexTile> tiles = new List<HexTile>();
            for (int i = 0; i < Level.Instance().GetHexGrid().GetGridHeight(); i++)
            {
                // The first offset coordinate takes the sweep index and the second the row. The
                // loop covers every row up to GetGridHeight.
                HexTile tile = Level.Instance().GetHexGrid().GetHexTile(AxialCoords.FromOffsetCoords(new OffsetCoords(in_Width,i)));
                tiles.Add(tile);
                HexTile startTile = Level.Instance().GetHexGrid().GetHexTile(AxialCoords.FromOffsetCoords(new OffsetCoords(0, i)));
                // Column 0 is the emitter for every row. For column 0 itself the direction is
                // zero, so its particles only drift upward with jitter.
                StartCoroutine(EmitParticle(startTile.transform.position, in_StartLifeTime, tile.transform.position - startTile.transform.position));
            }
            // Tiles change 0.75 s before the particles' lifetime ends. With the 2.5 s passed in,
            // the swap happens 1.75 s after the column starts.
            yield return new WaitForSeconds(in_StartLifeTime - 0.75f);
            for (int i = 0; i < tiles.Count; i++)
            {
                HexTile tile = tiles[i];
                // The null check runs after the wait, so a tile destroyed in the meantime is
                // skipped.
                if (tile != null)
                {
                    // Meadow, desert and field all become polluted desert. Forest, mountain, big
                    // mountain and water become their polluted forms, and any other type is left
                    // unchanged.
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

        IEnumerator EmitParticle(Vector3 in_TilePosition, float in_StartLifeTime, Vector3 in_Direction)
        {
            ParticleSystem ps = GetComponent<ParticleSystem>();
            // Each row gets twelve particles, 5 ms apart. Each wait lasts at least until the next
            // frame, so a row's burst spreads over at least twelve frames.
            for (int p = 0; p < 12; p++)
            {
                // The ±0.5 jitter in x and z and the fixed 0.15 lift keep a row's particles from
                // starting at a single point.
                Vector3 ramdomVariation = new Vector3(Random.Range(-0.5f,0.5f), 0.15f,Random.Range(-0.5f,0.5f));
                // Velocity is a random upward drift plus the direction divided by (lifetime -
                // 0.5), floored at 0.5. With lifetime 2.5 the divisor is 2, so a particle needs 2
                // s to cover the full start-to-target vector, while the tile swap comes at 1.75 s.
                // Colour is a random blend of the two configured colours.
                ps.Emit(ramdomVariation + in_Direction.normalized * 0.5f + in_TilePosition, (Vector3.up * 0.125f * (Random.Range(0.5f, 1.5f))) + in_Direction / Mathf.Max(0.5f,(in_StartLifeTime - 0.5f)), GetComponent<ParticleSystem>().startSize, in_StartLifeTime, Color.Lerp(m_ColorOne, m_ColorTwo, Random.Range(0.0f, 1.0f)));
                yield return new WaitForSeconds(0.005f);
            }
        }
    }
}
