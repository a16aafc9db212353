/*
 * Cube hex coordinate (x, y, z) whose components sum to zero for every hex, the form used for
 * range and distance calculations. It converts from axial and offset coordinates, steps to
 * neighbours, and adds or subtracts offsets one component at a time.
 */
namespace DorneBex.BaF.Hex
{
    [System.Serializable]
    public struct CubeCoords {
    	
		public static readonly CubeCoords zero = new CubeCoords(0, 0, 0);
		
		public int x, y, z;
	
		public CubeCoords (int in_x, int in_y, int in_z) { x = in_x; y = in_y; z = in_z; }
		
		static int[][] s_Neighbors = {         
                                        new int[]{ 1,-1, 0}, new int[]{ 1, 0,-1}, new int[]{ 0, 1,-1},
                                        new int[]{-1, 1, 0}, new int[]{-1, 0, 1}, new int[]{ 0,-1, 1}                                                                                                                
		                            };
		
		public static CubeCoords FromAxialCoords (AxialCoords in_AxialCoords)
		{
            CubeCoords coords = new CubeCoords(in_AxialCoords.q, 0, in_AxialCoords.r);
			// y is filled in last so that x+y+z = 0. For example, axial (2,-1) becomes cube
			// (2,-1,-1).
			coords.y = -coords.x - coords.z;
			
            return coords;
		}
        
        public static CubeCoords FromOffsetCoords (OffsetCoords in_OffsetCoords)
        {
            // r - (r & 1) is always even, so the halving is exact even for negative odd rows.
            // Example: offset (3,3) gives x = 3-(3-1)/2 = 2, z = 3 and y = -5.
            CubeCoords coords = new CubeCoords(in_OffsetCoords.q - (in_OffsetCoords.r - (in_OffsetCoords.r & 1)) / 2, 0, in_OffsetCoords.r);
            coords.y = -coords.x - coords.z;
            
            return coords;
        }
		
		/// <summary>
		/// Direction order matches AxialCoords: cube step 0, (1,-1,0), is axial step (1,0). A
		/// direction outside 0–5 returns zero.
		/// </summary>
		public static CubeCoords GetNeighborCoords (CubeCoords in_Coords, int in_Direction)
		{
			if (in_Direction >= 0 && in_Direction <= 5) 
			{
				int[] neighbor = s_Neighbors[in_Direction];
				
				return new CubeCoords(in_Coords.x + neighbor[0], in_Coords.y + neighbor[1], in_Coords.z + neighbor[2]);
			}
			
			return zero;
		}
		
		public CubeCoords Add(CubeCoords in_CubeCoords)
		{
			// Add and Subtract keep the zero sum whenever both inputs have it, which GetCoordRange
			// depends on when it offsets the centre.
			return new CubeCoords(x + in_CubeCoords.x, y + in_CubeCoords.y, z + in_CubeCoords.z);
		}
		
		public CubeCoords Subtract(CubeCoords in_CubeCoords)
		{
			return new CubeCoords(x - in_CubeCoords.x, y - in_CubeCoords.y, z - in_CubeCoords.z);
		}
		
		public override string ToString()
		{
			return string.Format("[" + x + "," + y + "," + z + "]");
		}
	}
}
