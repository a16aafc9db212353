/*
 * Finds the tiles or coordinates that lie on enemy paths. Each query finds every EnemySpawner in
 * the scene and merges their GetPathCoords results. The range versions keep only those hex-grid
 * tiles within range of a centre that belong to that merged set. Nothing is cached, so each call
 * searches the scene and rebuilds the paths again.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using System.Collections.Generic;
using System.Linq;

namespace DorneBex.BaF
{
	public class PathUtils
	{
        public static HashSet<HexTile> GetPathTiles(EnemySpawner in_Spawner)
        {
            HashSet<HexTile> pathTiles = new HashSet<HexTile>();

            // A null spawner gives an empty set.
            if(in_Spawner != null)
            {
                List<AxialCoords> pathCoords = in_Spawner.GetPathCoords();
                for(int i = 0; i < pathCoords.Count; i++)
                {
                    HexTile tile = Level.Instance().GetHexGrid().GetHexTile(pathCoords[i]);
                    if(!pathTiles.Contains(tile))
                    {
                        pathTiles.Add(tile);
                    }
                }
            }

            return pathTiles;
        }

        /// <summary>
        /// A union over all spawners, so a tile shared by two paths appears once.
        /// </summary>
        public static HashSet<HexTile> GetAllPathTiles()
        {
            HashSet<HexTile> pathTiles = new HashSet<HexTile>();

            // Add path tiles of spawner
            EnemySpawner[] spawners = GameObject.FindObjectsOfType<EnemySpawner>();
            for(int i = 0; i < spawners.Length; i++)
                pathTiles.UnionWith(GetPathTiles(spawners[i]));

            return pathTiles;
        }

        public static List<HexTile> GetPathTilesInRange(AxialCoords in_CenterCoords, int in_Range)
        {
            // Get all tiles in range
            List<HexTile> tiles = Level.Instance().GetHexGrid().GetHexTilesInRange(in_CenterCoords, in_Range);

            // Result container
            List<HexTile> pathTiles = new List<HexTile>();

            // Get all path tiles
            HashSet<HexTile> allPathTiles = GetAllPathTiles();

            // If it's a path tile, add to result container
            for (int i = 0; i < tiles.Count; i++)
            {
                HexTile tile = tiles[i];
                
                // The result keeps the order that GetHexTilesInRange returns.
                if (allPathTiles.Contains(tile))
                    pathTiles.Add(tile);
            }

            return pathTiles;
        }

        public static List<AxialCoords> GetPathCoordsInRange(AxialCoords in_CenterCoords, int in_Range)
        {
            // Get all tiles in range
            List<HexTile> tiles = Level.Instance().GetHexGrid().GetHexTilesInRange(in_CenterCoords, in_Range);

            // Result container
            List<AxialCoords> pathTiles = new List<AxialCoords>();

            // Get all path tiles
            HashSet<AxialCoords> allPathTiles = GetAllPathCoords();

            // If it's a path tile, add to result container
            for (int i = 0; i < tiles.Count; i++)
            {
                HexTile tile = tiles[i];

                // Matches by coordinates rather than by tile object, using the comparer-backed set
                // from GetAllPathCoords.
                if (allPathTiles.Contains(tile.coords))
                    pathTiles.Add(tile.coords);
            }

            return pathTiles;
        }

        public static HashSet<AxialCoords> GetAllPathCoords()
        {
            // AxialCoordsComparer decides when two coords count as the same entry in this set.
            HashSet<AxialCoords> pathCoords = new HashSet<AxialCoords>(new AxialCoordsComparer());

            // Add path tiles of spawner
            EnemySpawner[] spawners = GameObject.FindObjectsOfType<EnemySpawner>();
            for (int i = 0; i < spawners.Length; i++)
            {
                List<AxialCoords> curCoords = spawners[i].GetPathCoords();
                for(int j = 0; j < curCoords.Count; j++)
                {
                    AxialCoords curCoord = curCoords[j];
                    if(!pathCoords.Contains(curCoord))
                        pathCoords.Add(curCoord);
                }
            }

            return pathCoords;
        }
	}
} //End namespace
