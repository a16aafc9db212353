/*
 * Axial hex coordinate (q, r) used as a value type. It converts from cube and offset forms, finds
 * neighbours by direction and distance, and compares by value. Its neighbour table uses the same
 * direction order as the cube and offset tables, so a direction index names the same side of a hex
 * in every system. Equals, GetHashCode and the equality operators all compare q and r, and
 * AxialCoordsComparer hands that same comparison to collections.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace DorneBex.BaF.Hex
{
    [System.Serializable]
    public struct AxialCoords {
    	
        /// <summary>
        /// q is the cube x component and r is the cube z component. The third cube component is
        /// always -q-r.
        /// </summary>
        public int q, r;

        public AxialCoords (int in_q, int in_r) { q = in_q; r = in_r; }
        
        public static readonly AxialCoords zero = new AxialCoords(0, 0);
		
		/// <summary>
		/// Entry i is the step to neighbour i. Opposite sides are three indices apart, for example
		/// 0 (+1,0) and 3 (-1,0), or 1 (+1,-1) and 4 (-1,+1).
		/// </summary>
		static int[][] s_Neighbors = {         
                                        new int[]{ 1, 0}, new int[]{ 1,-1}, new int[]{ 0,-1},
                                        new int[]{-1, 0}, new int[]{-1, 1}, new int[]{ 0, 1}
                                     	};
        
        public static AxialCoords FromCubeCoords (CubeCoords in_CubeCoords)
        {
            // Cube y is dropped here because it can always be recovered as -x-z.
            return new AxialCoords(in_CubeCoords.x, in_CubeCoords.z);
        }
        
        public static AxialCoords FromOffsetCoords (OffsetCoords in_OffsetCoords)
        {
            return FromCubeCoords(CubeCoords.FromOffsetCoords(in_OffsetCoords));
        }
        
    	public static AxialCoords[] GetAllNeighborCoords (AxialCoords in_Coords)
        {
            AxialCoords[] coords = new AxialCoords[6];
        
            for (int i = 0; i < 6; ++i)
            {
        		coords[i] = GetNeighborCoords(in_Coords, i);
        	}
            
            return coords;
        }
        
        /// <summary>
        /// A direction outside 0–5 yields zero. The ref overload below reports that case by
        /// returning false instead.
        /// </summary>
        public static AxialCoords GetNeighborCoords (AxialCoords in_Coords, int in_Direction) 
        {
            AxialCoords hexCoords = new AxialCoords();
            
            if (GetNeighborCoords(in_Coords, ref hexCoords, in_Direction, 1))
            {
                return hexCoords;
            }
            
            return zero;	
        }
        
        public static float Distance (AxialCoords in_CoordsFrom, AxialCoords in_CoordsTo)
        {
            // The halving is integer division performed before the value becomes a float, so the
            // result is always a whole number of steps.
            return (Mathf.Abs(in_CoordsFrom.q - in_CoordsTo.q) + Mathf.Abs(in_CoordsFrom.q + in_CoordsFrom.r - in_CoordsTo.q - in_CoordsTo.r) + Mathf.Abs(in_CoordsFrom.r - in_CoordsTo.r))/2;
        }
        
        // Get neighbour C# function using Range 

		public static bool GetNeighborCoords(AxialCoords in_Coords, ref AxialCoords out_Coords, int in_Direction, int in_Range)
		{
			// The unit step is multiplied by in_Range, so (0,0) with direction 4 and range 3 gives
			// (-3,3). An invalid direction or a range below 1 returns false and leaves out_Coords
			// unchanged.
			if ((in_Direction >= 0 && in_Direction <= 5) && in_Range >= 1)
			{
				int[] neighbor = s_Neighbors[in_Direction];
			
				out_Coords.q = in_Coords.q + (neighbor[0] * in_Range);
				out_Coords.r = in_Coords.r + (neighbor[1] * in_Range);
			
				return true;
			}
			
			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
		
			AxialCoords coords = (AxialCoords) obj;
		
			if ((object) coords == null)
			{
				return false;
			}
			
			return (q == coords.q) && (r == coords.r);
		}
		
		public override int GetHashCode()
		{
			// The 17 and 23 multipliers make swapped values hash differently: (1,2) gives 9018,
			// while (2,1) gives 9040.
			int hash = 17;
			hash = hash * 23 + q.GetHashCode();
			hash = hash * 23 + r.GetHashCode();
			return hash;
		}
		
		public override string ToString()
		{
			return string.Format("[" + q + "," + r + "]");
		}
		
		
		/// <summary>
		/// Equality is by the values of q and r, consistent with GetHashCode, so equal coordinates
		/// match as dictionary keys.
		/// </summary>
		public static bool operator == (AxialCoords c1, AxialCoords c2) 
		{
            if (System.Object.ReferenceEquals(c1, null))
            {
                return true;
            }
            
            if (System.Object.ReferenceEquals(c2, null))
            {
                return c1.Equals(zero);
            }

			return c1.Equals(c2);
		}
		
		public static bool operator != (AxialCoords c1, AxialCoords c2) 
		{
            if (System.Object.ReferenceEquals(c1, null))
            {
                return false;
            }
            
            if (System.Object.ReferenceEquals(c2, null))
            {
                return !c1.Equals(zero);
            }

			return !c1.Equals(c2);
		}
	}
	
	/// <summary>
	/// Lets collections that take an IEqualityComparer, such as HashSet or Dictionary, use the
	/// struct's own value equality and hash.
	/// </summary>
	internal class AxialCoordsComparer : IEqualityComparer<AxialCoords>
	{
		public bool Equals(AxialCoords x, AxialCoords y)
		{
			return x.Equals(y);
		}
		
		public int GetHashCode(AxialCoords obj)
		{
			return obj.GetHashCode();
		}
	}
}
