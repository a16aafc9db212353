/*
 * Static helpers over the three coordinate structs: converting between them, measuring hex
 * distance, and listing the coordinates within a range or on a ring around a centre. The
 * conversions only forward to each struct's own From methods. The range methods work in cube
 * space, where the three components sum to zero, and the axial overload converts each result back.
 * The ring steps from cell to cell with the axial neighbour table. None of these methods check
 * results against a grid's size, so returned coordinates can lie off the map.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace DorneBex.BaF.Hex
{
    public class HexGridUtils
    {
        public static AxialCoords CubeToAxial (CubeCoords in_CubeCoords)
        {
            return AxialCoords.FromCubeCoords(in_CubeCoords);
        }
        
        public static AxialCoords OffsetToAxial (OffsetCoords in_OffsetCoords)
        {
            return AxialCoords.FromOffsetCoords(in_OffsetCoords);
        }
        
        public static CubeCoords AxialToCube (AxialCoords in_AxialCoords)
        {
            return CubeCoords.FromAxialCoords(in_AxialCoords);
        }
        
        public static CubeCoords OffsetToCube (OffsetCoords in_OffsetCoords)
        {
            return CubeCoords.FromOffsetCoords(in_OffsetCoords);
        }
        
        public static OffsetCoords AxialToOffset (AxialCoords in_AxialCoords)
        {
            return OffsetCoords.FromAxialCoords(in_AxialCoords);
        }
        
        public static OffsetCoords CubeToOffset (CubeCoords in_CubeCoords)
        {
            return OffsetCoords.FromCubeCoords(in_CubeCoords);
        }
        
        public static int CalculateDistance (AxialCoords in_Coords1, AxialCoords in_Coords2)
        {
            // This is cube distance written with axial values, because the third cube component is
            // -q-r. Since the three cube differences sum to zero, their absolute values add up to
            // twice the largest one. Example: from (0,0) to (2,-1) the sum is 2+1+1=4, and halving
            // gives 2.
            int distance = (Mathf.Abs(in_Coords1.q - in_Coords2.q) + Mathf.Abs(in_Coords1.r - in_Coords2.r) + Mathf.Abs(in_Coords1.q + in_Coords1.r - in_Coords2.q - in_Coords2.r))/2;
                        
            return distance;
        }
        
        public static int CalculateDistance (CubeCoords in_Coords1, CubeCoords in_Coords2)
        {
            int[] dists = new int[3];			
            
            dists[0] = Mathf.Abs(in_Coords1.x - in_Coords2.x);
            dists[1] = Mathf.Abs(in_Coords1.y - in_Coords2.y);
            dists[2] = Mathf.Abs(in_Coords1.z - in_Coords2.z);
            
            // The largest component difference is the number of hex steps. From (0,0,0) to
            // (2,-1,-1) the differences are 2, 1 and 1, so the result is 2, the same as the axial
            // overload gives.
            return Mathf.Max(dists);
        }
        
        public static List<CubeCoords> GetCoordRange (CubeCoords in_CenterCoords, int in_Range)
        {
            List<CubeCoords> listCoords = new List<CubeCoords>();
            
            // dx runs over -range..range, and dy is clipped so that dz = -dx-dy also stays within
            // the range. This yields 3R(R+1)+1 cells including the centre: 1 for range 0, 7 for
            // range 1, and none for a negative range.
            for (int dx = -in_Range; dx <= in_Range; ++dx)
            {
                for (int dy = Mathf.Max(-in_Range, -dx - in_Range); dy <= Mathf.Min(in_Range, -dx + in_Range); ++dy) 
                {
                    int dz = -dx - dy;
                    
                    listCoords.Add(in_CenterCoords.Add(new CubeCoords(dx, dy, dz)));              
                }
            }
            
            return listCoords;                              	
        }

        public static List<AxialCoords> GetCoordRange (AxialCoords in_CenterCoords, int in_Range)
        {
            List<AxialCoords> listCoords = new List<AxialCoords>();
            
            CubeCoords cubeCoords = CubeCoords.FromAxialCoords(in_CenterCoords);
            
            for (int dx = -in_Range; dx <= in_Range; ++dx)
            {
                for (int dy = Mathf.Max(-in_Range, -dx - in_Range); dy <= Mathf.Min(in_Range, -dx + in_Range); ++dy) 
                {
                    int dz = -dx - dy;
                    
                    // Same walk as the cube overload, but each offset is added to the centre in
                    // cube space and the sum is converted back to axial.
                    listCoords.Add(AxialCoords.FromCubeCoords(cubeCoords.Add(new CubeCoords(dx, dy, dz))));              
                }
            }
            
            return listCoords;                              	
        }
        
        public static List<AxialCoords> GetCoordRing (AxialCoords in_CenterCoords, int in_Radius)
        {
            List<AxialCoords> listCoords = new List<AxialCoords>();
            AxialCoords hexCoords = new AxialCoords();
            
            // The ring starts radius steps out in direction 4, which moves by (-1,+1) per step. A
            // radius below 1 makes this call return false, and the loops below then run zero
            // times, so the list comes back empty.
            AxialCoords.GetNeighborCoords(in_CenterCoords, ref hexCoords, 4, in_Radius);
            
            // The loop walks radius steps in each of the six directions in turn and adds each cell
            // before stepping. The final step lands back on the start, so 6×radius cells are
            // collected. For radius 1 around (0,0) the cells are (-1,1), (0,1), (1,0), (1,-1),
            // (0,-1), (-1,0).
            for (int i=0; i < 6; i++)
            {
                for (int j=0; j < in_Radius; j++)
                {
                    listCoords.Add(hexCoords);
                    
                    hexCoords = AxialCoords.GetNeighborCoords(hexCoords, i);
                }
            }
            
            return listCoords;
        }
    }
}
