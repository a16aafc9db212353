/*
 * Keeps, for each enemy spawner, an ordered list of offset coordinates forming its path, and draws
 * that path as a chain of HexTilePathTile objects, one per coordinate and shared between paths.
 * BuildHexTileWay stores a path and, for each consecutive pair of coordinates, tells both tiles
 * which of their six sides faces the other. RemovePath takes back the same pairs and destroys a
 * tile once no side is left. The dictionaries are created through Init the first time m_PathDict
 * is found null. SetPathActive runs one looping coroutine per spawner that emits particles along
 * its path, and a coordinate shared by several paths is claimed by whichever spawner's sweep
 * reaches it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.Game;
using DorneBex.Utils.PathFinding;

namespace DorneBex.BaF.Hex
{
    /// <summary>
    /// Lets the component's Unity callbacks run in the editor as well as in play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class HexTilePath : MonoBehaviour
    {
        private enum WayType
        {
            straight,
            hardCurve,
            curve,
            Y,
            T,
            unknown
        }

        /// <summary>
        /// Prefab instantiated for every new path coordinate; CreateTile reads a HexTilePathTile
        /// component from each instance.
        /// </summary>
        [SerializeField]
        private GameObject                  m_HexTilePathTile                          = null;

        /// <summary>
        /// Spawner to its path coordinates in walking order, as given to BuildHexTileWay.
        /// </summary>
        private Dictionary< EnemySpawner , List< OffsetCoords > >       m_PathDict                                                       = null;
        /// <summary>
        /// One tile per coordinate, shared by every path that crosses it; the tile's side counts
        /// record how many path segments use it.
        /// </summary>
        private Dictionary< OffsetCoords , HexTilePathTile >            m_TileDict                                                       = null;

        /// <summary>
        /// Which spawner's animation may emit particles on a coordinate; the first spawner whose
        /// sweep reaches an unclaimed coordinate claims it.
        /// </summary>
        private Dictionary<OffsetCoords , EnemySpawner>                 m_ResponsableEnemySpawner                                        = null; 

        /// <summary>
        /// Running ActivatePath coroutine per spawner, so one spawner is never animated twice at
        /// once.
        /// </summary>
        private Dictionary< EnemySpawner , Coroutine >                  m_CoroutineDict                                                  = null;
        /// <summary>
        /// Length of the longest path built so far, used to delay shorter sweeps; BuildHexTileWay
        /// only raises it, removing a path does not lower it, and only Init resets it.
        /// </summary>
        private int                         m_LongestPathLength                                                                          = 0;

        /// <summary>
        /// Particle system on this same GameObject, used by ActivatePath to mark the path.
        /// </summary>
        private ParticleSystem              m_ParticleSystem                                                                             = null;

        // only initiate HexGrid (for creating tiles) after everything is set up!
        private HexGrid                     m_HexGrid                                                                                    = null;                                                       



        /// <summary>
        /// Creates each dictionary only when it is missing, but always re-reads the hex grid from
        /// the level and the particle system from this object, and resets the longest length to
        /// zero. Callers run it only when m_PathDict is null.
        /// </summary>
        private void Init()
        {
            if (m_PathDict == null)
            {
                m_PathDict = new Dictionary<EnemySpawner, List<OffsetCoords>>(4);
            }
            if (m_TileDict == null)
            {
                m_TileDict = new Dictionary<OffsetCoords, HexTilePathTile>(50);
            }
            if (m_ResponsableEnemySpawner == null)
            {
                m_ResponsableEnemySpawner = new Dictionary<OffsetCoords, EnemySpawner>(50);
            }
            m_HexGrid = Level.Instance().GetHexGrid();
            m_LongestPathLength = 0;
            m_ParticleSystem = GetComponent<ParticleSystem>();
        }


        /// <summary>
        /// Replaces any earlier path of this spawner: the old path's sides are removed first, so
        /// tiles used only by it are destroyed, then the new coordinates are stored and their tiles
        /// built. in_Path needs at least two tiles, since BuildFromOffsetList reads the second and
        /// the next-to-last entries.
        /// </summary>
        public void BuildHexTileWay(EnemySpawner in_Spawner ,List< Tile > in_Path)
        {
            List< OffsetCoords > pathLst = new List<OffsetCoords>(in_Path.Count);
            for (int i = 0; i < in_Path.Count; ++i)
            {
                pathLst.Add(in_Path[i].Location);
            }

            if (m_PathDict == null) // lazy init to fix trouble with doing this in Init
            {
                Init();
            }

            if (m_PathDict.ContainsKey(in_Spawner))
            {
                RemovePath(in_Spawner);
            }

            m_PathDict.Add(in_Spawner, pathLst);
            BuildFromOffsetList(pathLst);
            // Example: after paths of 12 and 20 tiles, a new 15-tile path leaves the value at 20.
            if (in_Path.Count > m_LongestPathLength)
            {
                m_LongestPathLength = in_Path.Count;
            }
        }

        /// <summary>
        /// Activating starts ActivatePath once per spawner, and a second activation while it runs
        /// is ignored; deactivating stops this spawner's coroutine if one is running.
        /// </summary>
        public void SetPathActive(EnemySpawner in_Spawner, bool in_Active)
        {
            if (in_Active)
            {
                if (m_CoroutineDict == null)
                {
                    m_CoroutineDict = new Dictionary<EnemySpawner, Coroutine>();
                }
                if (!m_CoroutineDict.ContainsKey(in_Spawner))
                {
                    m_CoroutineDict.Add(in_Spawner, StartCoroutine(ActivatePath(in_Spawner)));
                }
                
            } else
            {


                List<OffsetCoords> offsetLst = null;
                m_PathDict.TryGetValue(in_Spawner, out offsetLst);
                // Ownership is cleared for every spawner, not only this one, so the animations
                // still running claim coordinates afresh on their next sweeps.
                m_ResponsableEnemySpawner.Clear();

                if (m_CoroutineDict == null)
                {
                    m_CoroutineDict = new Dictionary<EnemySpawner, Coroutine>();
                }
                Coroutine crtn;
                if (m_CoroutineDict.TryGetValue(in_Spawner,out crtn))
                {
                    m_CoroutineDict.Remove(in_Spawner);
                    // Unity's overloaded comparison makes this false once the component has been
                    // destroyed, and StopCoroutine is then skipped.
                    if (this != null)
                    {
                        StopCoroutine(crtn);
                    }
                }


            }
        }

        //returns null if spawner has no path
        public List< Tile > GetPath(EnemySpawner in_Spawner)
        {
            // Builds new Tile objects from the stored q and r values in path order; the list is
            // new on each call, so adding or removing entries leaves the stored path unchanged.
            List<OffsetCoords> pathLst = null;

            if (m_PathDict == null) // lazy init to fix trouble with doing this in Init
            {
                Init();
            }
            m_PathDict.TryGetValue(in_Spawner , out pathLst);

            if (pathLst == null)
            {
                return null;
            }
            else
            {
                List<Tile> pathOut = new List<Tile>(pathLst.Count);
                for (int i = 0; i < pathLst.Count; ++i)
                {
                    OffsetCoords off = pathLst[i];
                    pathOut.Add(new Tile(off.q , off.r));
                }
                return pathOut;
            }
        }

        public List< AxialCoords > GetPathCoords(EnemySpawner in_Spawner)
        {

            // Same lookup as GetPath, but each stored offset coordinate is converted to axial
            // coordinates; returns null when the spawner has no path.
            List<OffsetCoords> pathLst = null;

            if (m_PathDict == null) // lazy init to fix trouble with doing this in Init
            {
                Init();
            }
            m_PathDict.TryGetValue(in_Spawner, out pathLst);

            if (pathLst == null)
            {
                return null;
            }
            else
            {
                List<AxialCoords> pathOut = new List<AxialCoords>(pathLst.Count);
                for (int i = 0; i < pathLst.Count; ++i)
                {
                    pathOut.Add(AxialCoords.FromOffsetCoords(pathLst[i]));
                }
                return pathOut;
            }
        }

        /// <summary>
        /// Animates a visual path from spawner to finish
        /// the longest path is beeing animated first.
        /// If 2 enemy spawners have the same path, the spawner that is
        /// first in coord list will grab the tiles. 
        /// </summary>
        private IEnumerator ActivatePath(EnemySpawner in_Spawner)
        {
            // The spawner must have a stored path; otherwise coordLst stays null and reading its
            // Count throws.
            List<OffsetCoords> coordLst = null;
            m_PathDict.TryGetValue(in_Spawner, out coordLst);
            // Shorter paths pause 0.1 s per missing tile before each sweep, so every loop lasts
            // the longest length times 0.1 s. Example: longest 20, this path 15: 0.5 s wait plus
            // 1.5 s sweep equals the 2.0 s of the 20-tile path, and both sweeps end together.
            int waitForOthers = m_LongestPathLength - coordLst.Count;
            // Repeats until the coroutine is stopped through SetPathActive.
            while (true)
            {
                for (int i = 0; i < waitForOthers; ++i )
                {
                    yield return new WaitForSeconds(0.1f);
                }
                for (int i = 0; i < coordLst.Count; ++i)
                {
                    OffsetCoords offcrd = coordLst[i];

                    // The wait comes before the ownership check, so a coordinate owned by another
                    // spawner still takes 0.1 s and the timing of the sweep is kept.
                    yield return new WaitForSeconds(0.1f);
                    EnemySpawner spawner = null;
                    m_ResponsableEnemySpawner.TryGetValue(offcrd, out spawner);
                    // An unclaimed coordinate is claimed by this spawner and one claimed by
                    // another spawner is skipped, so a tile shared by two paths emits particles
                    // from only one of them.
                    if (spawner == null)
                    {
                        m_ResponsableEnemySpawner.Add(offcrd, in_Spawner);
                    }
                    else if (spawner != in_Spawner)
                    {
                        continue;
                    }
                    HexTilePathTile tile = null;
                    m_TileDict.TryGetValue(offcrd, out tile);
                    // Coordinates with no tile in the dictionary, such as those of a path removed
                    // in the meantime, are skipped.
                    if (tile == null)
                    {
                        continue;
                    }
                    // Particles start 0.33 units above the tile's first child, with the system's
                    // own start size, lifetime and colour.
                    Vector3 particlePosition = tile.gameObject.transform.GetChild(0).position;
                    particlePosition += new Vector3(0.0f, 0.33f, 0.0f);
                    m_ParticleSystem.Emit(
                        particlePosition,
                        Vector3.zero,
                        m_ParticleSystem.startSize,
                        m_ParticleSystem.startLifetime,
                        m_ParticleSystem.startColor
                    );
                    ParticleSystem.EmitParams emitParam = new ParticleSystem.EmitParams();
                    
                }
            }
        }

        /// <summary>
        /// Removes every path that runs through in_Coords. Spawners are collected first and removed
        /// afterwards, so m_PathDict is not changed while its keys are scanned; the inner break
        /// lists a path once even if it passes the coordinate twice.
        /// </summary>
        public void DeleteIfInside(OffsetCoords in_Coords)
        {
            List<EnemySpawner> enemyToRemoveLst = new List<EnemySpawner>(3);
            List<EnemySpawner> enemySpawnerLst = new List<EnemySpawner>(m_PathDict.Keys);
            for (int i = 0; i < enemySpawnerLst.Count; ++i)
            {
                EnemySpawner eSpanwer = enemySpawnerLst[i];
                List<OffsetCoords> cooordLst = null;
                m_PathDict.TryGetValue(eSpanwer, out cooordLst);
                for (int j = 0; j < cooordLst.Count; ++j)
                {
                    OffsetCoords offCrd = cooordLst[j];
                    if (offCrd.Equals(in_Coords))
                    {
                        enemyToRemoveLst.Add(eSpanwer);
                        break;
                    }
                }
            }
            for (int i = 0; i < enemyToRemoveLst.Count; ++i)
            {
                RemovePath(enemyToRemoveLst[i]);
            }
        }



        /// <summary>
        /// Does nothing when the spawner has no stored path.
        /// </summary>
        private void RemovePath(EnemySpawner in_Spawner)
        {
            List<OffsetCoords> pathLst = null;
            m_PathDict.TryGetValue(in_Spawner, out pathLst);
            if (pathLst != null)
            {
                RemovePath(in_Spawner, pathLst);
            }
        }
        /// <summary>
        /// Mirror of BuildFromOffsetList: it removes exactly the side IDs that were added for each
        /// consecutive pair, so tiles shared with other paths keep their remaining counts.
        /// </summary>
        private void RemovePath(EnemySpawner in_Spawner, List<OffsetCoords> in_Path)
        {
            // remove from pathDictionary (spawner to offset)
            m_PathDict.Remove(in_Spawner);

            RemoveOffsetToTileDict(in_Path[0], in_Path[1]);
            for (int i = 1; i < in_Path.Count - 1; ++i)
            {
                RemoveOffsetToTileDict(in_Path[i], in_Path[i - 1]);
                RemoveOffsetToTileDict(in_Path[i], in_Path[i + 1]);
            }
            RemoveOffsetToTileDict(in_Path[in_Path.Count - 1], in_Path[in_Path.Count - 2]);

        }


        /// <summary>
        /// For each consecutive pair, adds the side facing the other coordinate to both tiles, so
        /// endpoints get one side and inner coordinates two. Example: path A, B, C gives A the side
        /// toward B, B the sides toward A and C, and C the side toward B.
        /// </summary>
        private void BuildFromOffsetList(List< OffsetCoords > in_Path)
        {

            AddOffsetToTileDict(in_Path[0], in_Path[1]);
            for (int i = 1; i < in_Path.Count - 1; ++i)
            {
                AddOffsetToTileDict(in_Path[i], in_Path[i-1]);
                AddOffsetToTileDict(in_Path[i], in_Path[i+1]);
            }
            AddOffsetToTileDict(in_Path[in_Path.Count - 1], in_Path[in_Path.Count - 2]);

        }

        /// <summary>
        /// Creates and registers the tile on first use, then counts one more segment on its side
        /// toward in_Neighbour.
        /// </summary>
        private void AddOffsetToTileDict(OffsetCoords in_Center, OffsetCoords in_Neighbour)
        {
            HexTilePathTile tile = null;
            int tileID = GetNeighbourID(in_Center, in_Neighbour);
            m_TileDict.TryGetValue(in_Center, out tile);
            if (tile == null)
            {
                tile = CreateTile(in_Center);
                m_TileDict.Add(in_Center, tile);
            }
            tile.AddNeighborID(tileID);


        }
        /// <summary>
        /// Counterpart of AddOffsetToTileDict; once the tile has no side left it is dropped from
        /// the dictionary and its GameObject destroyed.
        /// </summary>
        private void RemoveOffsetToTileDict(OffsetCoords in_Center, OffsetCoords in_Neighbour)
        {
            HexTilePathTile tile = null;
            int tileID = GetNeighbourID(in_Center, in_Neighbour);
            m_TileDict.TryGetValue(in_Center, out tile);
            if (tile == null)
            {
                return;
            }
            tile.RemoveNeighborID(tileID);

            if (tile.GetNeighbourCount() == 0)
            {
                m_TileDict.Remove(in_Center);
                GameObject.Destroy(tile.gameObject);
            }


        }

        /// <summary>
        /// Instantiates the prefab as a child of this object, placed at the world position the hex
        /// grid gives for the coordinate.
        /// </summary>
        private HexTilePathTile CreateTile(OffsetCoords in_Tile)
        {
            GameObject tileObj = Instantiate(m_HexTilePathTile);
            HexTilePathTile tile = tileObj.GetComponent<HexTilePathTile>();
            tileObj.transform.parent = transform;
            tileObj.transform.position = m_HexGrid.ConvertOffsetCoordsToWorldCoords(in_Tile);
            return tile;
        }

        /// <summary>
        /// Returns the side index 0 to 5 of in_CenterTile that faces in_NeighbourTile, numbered
        /// around the hex so opposite sides differ by 3 (0 and 3 lie on the same row). Rows with
        /// even r and odd r use different column offsets for diagonal neighbours. Non-adjacent
        /// pairs give int.MaxValue.
        /// </summary>
        private int GetNeighbourID(OffsetCoords in_CenterTile, OffsetCoords in_NeighbourTile)
        {
            int dq      = in_NeighbourTile.q - in_CenterTile.q;
            int dr      = in_NeighbourTile.r - in_CenterTile.r;
            // Example: from center (2,4), neighbour (1,3) has dq -1 and dr -1 on an even row, so
            // side 1; from center (2,5), neighbour (2,4) has dq 0 and dr -1 on an odd row, also
            // side 1.
            if (in_CenterTile.r % 2 == 0)
            {
                if (dq == -1)
                {
                    if (dr == 0)
                    {
                        return 0;
                    }
                    else if (dr == -1)
                    {
                        return 1;
                    } 
                    else if (dr == 1)
                    {
                        return 5;
                    }
                } else if (dq == 0)
                {
                    if (dr == -1)
                    {
                        return 2;
                    } 
                    else if (dr == 1)
                    {
                        return 4;
                    }
                } else if (dq == 1)
                {
                    // Any dq of 1 gives side 3 here, whatever dr is.
                    return 3;
                }

            } else
            {
                if (dq == -1)
                {
                    return 0;
                }
                else if (dq == 0)
                {
                    if (dr == -1)
                    {
                        return 1;
                    }
                    else if (dr == 1)
                    {
                        return 5;
                    }
                } else if (dq == 1)
                {
                    if (dr == -1)
                    {
                        return 2;
                    }
                    else if (dr == 0)
                    {
                        return 3;
                    }
                    else if (dr == 1)
                    {
                        return 4;
                    }
                }
            }
            return int.MaxValue;
        }

        private List< OffsetCoords > GetNeighbours(OffsetCoords in_Tile)
        {
            List<OffsetCoords> outLst = new List<OffsetCoords>(6);
            for (int i = 0; i < 6; ++i)
            {
                outLst.Add(OffsetCoords.GetNeighborCoords(in_Tile, i));
            }
            if (in_Tile != OffsetCoords.zero)
            {
                return null;
            }
            List<OffsetCoords> sortedLst = new List<OffsetCoords>(6);
            for (int i = 0; i < outLst.Count; ++i)
            {
                OffsetCoords offset = outLst[i];
                if (m_TileDict.ContainsKey(offset))
                {
                    sortedLst.Add(offset);
                }
            }


            return sortedLst;
        }
    }
}
