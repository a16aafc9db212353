/*
 * Finds a route once, at start, across the hex grid from this object's tile to the beehive's tile,
 * skipping terrain-blocked tiles, and then draws it as cyan debug lines every frame. Start fills
 * m_Path and Update only reads it; if either tile is not found, m_Path stays null and nothing is
 * drawn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using DorneBex.Utils.PathFinding;

namespace DorneBex
{
    public class PathFinderTest : MonoBehaviour
    {
        BaF.Hex.HexGrid m_HexGrid = null;
        Path<Tile> m_Path = null;


        void Start()
        {
            m_HexGrid = BaF.Game.Level.Instance().GetHexGrid();
            Tile sourceNode = m_HexGrid.GetNode(m_HexGrid.ConvertWorldCoordsToAxialCoords(this.transform.position));
            Tile destinationNode = m_HexGrid.GetNode(m_HexGrid.ConvertWorldCoordsToAxialCoords(BaF.Units.BeeHive.Instance().transform.position));

            if (sourceNode != null && destinationNode != null)
            {
                // Every step costs 1, so the cost of a route is its number of steps.
                Func<Tile, Tile, double> distance = (node1, node2) => 1;

                // Euclidean distance.
                Func<Tile, double> estimate = t => Math.Sqrt(Math.Pow(t.X - destinationNode.X, 2) + Math.Pow(t.Y - destinationNode.Y, 2));
                m_Path = PathFinder.FindPath<Tile>( sourceNode, destinationNode, distance, estimate, BaF.Hex.BlockFlags.BLOCKED_BY_TERRAIN );
            }
        }


        void Update()
        {
            DrawPath(m_Path);
        }


        void DrawPath(IEnumerable<Tile> path)
        {
            if (path == null)
                return;

            var pathAsArray = path.ToList();

            // Stopping at Count - 1 pairs each tile with the next one, so a route of zero or one
            // tile draws nothing.
            for (int i = 0; i < pathAsArray.Count - 1; i++)
            {
                var pos = pathAsArray[i];
                var nextPos = pathAsArray[i + 1];

                Vector3 begin = m_HexGrid.ConvertOffsetCoordsToWorldCoords(pos.Location);
                Vector3 end = m_HexGrid.ConvertOffsetCoordsToWorldCoords(nextPos.Location);

                // Every segment is drawn at height 1, whatever the world height of its tiles.
                begin.y = 1;
                end.y = 1;

                // Each line lasts half a second and is drawn again every frame, so drawn lines
                // overlap.
                Debug.DrawLine(begin, end, Color.cyan, 0.5f);
            }
        }
    }
}
