/*
 * Offset hex coordinate, in which q is the column within row r and odd rows sit half a hex apart
 * from even rows. Conversions go through cube coordinates. Neighbours use a separate step table
 * for each row parity, because reaching the same side of a hex needs a different column step on
 * even and odd rows. Equality and hashing compare q and r as values, in the same way as
 * AxialCoords.
 */
namespace DorneBex.BaF.Hex
{
    [System.Serializable]
    public struct OffsetCoords {
        public int q, r;

        public OffsetCoords (int in_q, int in_r) { q = in_q; r = in_r; }
        
        public static readonly OffsetCoords zero = new OffsetCoords(0, 0);

        /// <summary>
        /// The outer index is r &amp; 1. Within each row the six directions follow the axial and
        /// cube order. For example, direction 1 is (0,-1) from an even row and (1,-1) from an odd
        /// row, and both reach the axial neighbour (1,-1).
        /// </summary>
        static int[][][] s_Neighbors = {
                                            new int[][]{ new int[]{ 1, 0}, new int[]{ 0,-1}, new int[]{-1,-1}, new int[]{-1, 0}, new int[]{-1, 1}, new int[]{ 0, 1} }, // Even-row
                                            new int[][]{ new int[]{ 1, 0}, new int[]{ 1,-1}, new int[]{ 0,-1}, new int[]{-1, 0}, new int[]{ 0, 1}, new int[]{ 1, 1} }  // Odd-row
		                            	   };


        public static OffsetCoords FromCubeCoords (CubeCoords in_CubeCoords)
        {
            // This is the inverse of CubeCoords.FromOffsetCoords. Example: cube (2,-5,3) gives q =
            // 2+(3-1)/2 = 3 and r = 3.
            return new OffsetCoords(in_CubeCoords.x + (in_CubeCoords.z - (in_CubeCoords.z & 1)) / 2, in_CubeCoords.z);
        }
        
        public static OffsetCoords FromAxialCoords (AxialCoords in_AxialCoords)
        {
            return FromCubeCoords(CubeCoords.FromAxialCoords(in_AxialCoords));
        }
        
        public static OffsetCoords GetNeighborCoords (OffsetCoords in_Coords, int in_Direction) 
        {
            OffsetCoords hexCoords = new OffsetCoords();
            
            if (GetNeighborCoords(in_Coords, ref hexCoords, in_Direction))
            {
                return hexCoords;
            }
            
            // An invalid direction yields zero; the ref overload returns false for that case
            // instead.
            return zero;
        }
        
		public static bool GetNeighborCoords(OffsetCoords in_Coords, ref OffsetCoords out_Coords, int in_Direction)
		{
			if (in_Direction >= 0 && in_Direction <= 5) 
			{
				// r & 1 is 1 for every odd r, including negative ones such as -1, so negative odd
				// rows also select the odd-row table.
				int rowIndex = in_Coords.r & 1;
				int[] neighbor = s_Neighbors[rowIndex][in_Direction];
				
				out_Coords.q = in_Coords.q + neighbor[0];
				out_Coords.r = in_Coords.r + neighbor[1];
				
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
			
			OffsetCoords coords = (OffsetCoords) obj;
			
			if ((object) coords == null)
			{
				return false;
			}
			
			return (q == coords.q) && (r == coords.r);
		}
		
		public override int GetHashCode()
		{
			// Same 17/23 scheme as AxialCoords, so equal (q, r) pairs always hash alike.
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
		/// Equality is by the values of q and r, consistent with Equals and GetHashCode.
		/// </summary>
		public static bool operator == (OffsetCoords c1, OffsetCoords c2) 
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
		
		public static bool operator != (OffsetCoords c1, OffsetCoords c2) 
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
}
