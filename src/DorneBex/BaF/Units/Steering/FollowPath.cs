/*
 * Extends Arrive to walk a unit along a list of path tiles by moving the movement controller's
 * shared target from node to node. SetPath starts at the tile nearest the unit, GetSteering moves
 * to the next node once the unit is within m_NodeSwitchRadius of the current target, and Arrive
 * then steers toward it. Each node target is offset by a random amount up to
 * m_TargetPositionVariance on x and z.
 */
using UnityEngine;
using System.Collections.Generic;
using DorneBex.Utils.PathFinding;
using DorneBex.Utils;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.Units.Steering
{
    public class FollowPath : Arrive
    {
        private List<Tile> m_Path;
		private int 	   m_CurrentNodeIndex;

        // Settings
        [SerializeField]
        private float m_NodeSwitchRadius = 0.5f;        // Radius distance below which we check to switch nodes
        [SerializeField]
        private float m_TargetPositionVariance = 0.4f; // Controls how far from the node center the target can be
        
        #region Util Methods
        /// <summary>
        /// Gives the other component the same path list reference and progress, so both then share
        /// one list.
        /// </summary>
        public void CopyValues(ref FollowPath in_Path)
        {
			in_Path.m_Path = m_Path;
            in_Path.m_CurrentNodeIndex = m_CurrentNodeIndex;
        }

		public override void GetSteering(ref SteeringOutput in_SteeringOutput)
		{
            // The unit's height is set to 0 before measuring, so the node switch depends on
            // horizontal distance.
            float distanceToTarget = Vector3.Distance(new Vector3(m_Transform.position.x, 0, m_Transform.position.z), m_UnitMovementController.targetPosition);

            // If path exists we also have a valid node index
            if ((m_Path != null) && (distanceToTarget < m_NodeSwitchRadius) && (m_CurrentNodeIndex < m_Path.Count - 1))
            {
                SelectNextTargetOnPath();
            }

            DrawPath();

            base.GetSteering(ref in_SteeringOutput);
        }
        #endregion Util Methods

        #region Private Methods
        // Move to next target on path
        protected void SelectNextTargetOnPath()
        {
            if ((m_Path != null) &&
                (m_CurrentNodeIndex < m_Path.Count - 1))
            {
                m_CurrentNodeIndex++;
                m_UnitMovementController.targetPosition = GetTargetOnPath(m_CurrentNodeIndex);
            }
        }

        // Get target on path by node index
        protected Vector3 GetTargetOnPath(int in_NodeIndex)
        {
            if ((m_Path != null) && 
                (in_NodeIndex >= 0) && 
                (in_NodeIndex < m_Path.Count))
            {
                Tile nextNode = m_Path[in_NodeIndex];
                Vector3 position = m_HexGrid.ConvertOffsetCoordsToWorldCoords(nextNode.Location);

                // Each axis gets its own random offset in [-0.4, 0.4] with the default, so
                // repeated calls for one node give different targets.
                position += new Vector3(Random.Range(-m_TargetPositionVariance, m_TargetPositionVariance), 0.0f, Random.Range(-m_TargetPositionVariance, m_TargetPositionVariance));
                return position;
            }

            Debug.Log("GetTargetOnPath");
            // An index outside the path yields the unit's current position, so Arrive then adds no
            // velocity.
            return m_Transform.position;
        }

        // Debug Method
        protected void DrawPath()
        {
            if(m_Path != null)
            {
                for(int i = 0; i < m_Path.Count - 1; ++i)
                {
                    Tile currentNode = m_Path[i];
                    Tile nextNode = m_Path[i + 1];

                    Vector3 currentPosition = m_HexGrid.ConvertOffsetCoordsToWorldCoords(currentNode.Location);
                    Vector3 nextPosition = m_HexGrid.ConvertOffsetCoordsToWorldCoords(nextNode.Location);
                    // Lines are drawn just above the ground and each lasts 0.5 seconds.
                    currentPosition.y = 0.2f;
                    nextPosition.y = 0.2f;
                    Debug.DrawLine(currentPosition, nextPosition, Color.cyan, 0.5f);
                }
            }

            Debug.DrawLine(m_Transform.position, m_UnitMovementController.targetPosition, Color.blue);
        }
        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Linear scan for the tile whose centre is nearest the position; an empty list gives -1.
        /// </summary>
        private int GetClosestNodeIndex(List<Tile> in_Path, Vector3 in_Position)
        {
            float closestDistance = float.MaxValue;
            int   index = -1;

            for (int i = 0; i < in_Path.Count; ++i)
            {
                Tile nextTile = in_Path[i];
                Vector3 tilePosition = m_HexGrid.ConvertOffsetCoordsToWorldCoords(nextTile.Location);
                float distance = Vector3.Distance(tilePosition, in_Position);
                if(distance < closestDistance)
                {
                    closestDistance = distance;
                    index = i;
                }
            }

            return index;
        }

		public void SetPath(List<Tile> in_Path)
		{
			m_Path = in_Path;


			if (m_Path != null) {
				// With an empty list the index is -1, so GetTargetOnPath returns the unit's own
				// position and it stays put.
				m_CurrentNodeIndex = GetClosestNodeIndex (m_Path, transform.position);
				m_UnitMovementController.targetPosition = GetTargetOnPath(m_CurrentNodeIndex);
			}
		}
        #endregion Public Methods
    }
}
