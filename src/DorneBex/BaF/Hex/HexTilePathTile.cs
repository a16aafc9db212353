/*
 * Draws one coordinate of a path as a piece of road whose shape depends on which of its six sides
 * are connected. HexTilePath calls AddNeighborID and RemoveNeighborID with side indices 0 to 5;
 * each side keeps a count of the path segments using it and disappears at zero. After every change
 * UpdateTile picks a way type from the distinct sides, copies the matching template's mesh onto
 * this object, moves the marker, and sets the Y rotation in 60-degree steps, mirroring along z for
 * some three-way shapes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DorneBex.BaF.Hex
{
    public class HexTilePathTile : MonoBehaviour
    {
        /// <summary>
        /// Side index and how many path segments currently use that side; two paths over the same
        /// edge share one entry with a count of 2.
        /// </summary>
        private class IDCount
        {
            public int m_ID;
            public int m_Count;
            public IDCount() {}
            public void Increase()
            {
                ++m_Count;
            }
            public void Decrease()
            {
                --m_Count;
            }
        }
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
        /// Template objects whose mesh and first child's position are copied for each way type.
        /// </summary>
        [SerializeField]
        private GameObject                              m_Straigt           = null;
        [SerializeField]
        private GameObject                              m_HardCurve         = null;
        [SerializeField]
        private GameObject                              m_Curve             = null;
        [SerializeField]
        private GameObject                              m_Y                 = null;
        [SerializeField]
        private GameObject                              m_T                 = null;
        /// <summary>
        /// Moved to the local position of the chosen template's first child.
        /// </summary>
        [SerializeField]
        private Transform                               m_Marker            = null;


        /// <summary>
        /// Distinct connected sides with their counts; created on the first add or remove.
        /// </summary>
        private List < IDCount >                        m_NeigbourID        = null;

        /// <summary>
        /// Raises the count of a side already present or adds it with count 1, then recomputes the
        /// shape.
        /// </summary>
        public void AddNeighborID(int in_ID)
        {
            if (m_NeigbourID == null)
            {
                m_NeigbourID = new List<IDCount>(3);
            }
            bool contains = false;
            for (int i = 0; i < m_NeigbourID.Count; ++i)
            {
                IDCount idCnt = m_NeigbourID[i];
                if (idCnt.m_ID == in_ID)
                {
                    contains = true;
                    idCnt.Increase();
                }
            }
            if (!contains)
            {
                IDCount idCount = new IDCount();
                idCount.m_Count = 1;
                idCount.m_ID = in_ID;
                m_NeigbourID.Add(idCount);
            }

            UpdateTile();

        }

        /// <summary>
        /// Lowers the count of the side and drops its entry at zero; an ID not present leaves the
        /// list unchanged, and the shape is still recomputed.
        /// </summary>
        public void RemoveNeighborID(int in_ID)
        {
            if (m_NeigbourID == null)
            {
                m_NeigbourID = new List<IDCount>(3);
            }
            IDCount removeMe = null;
            for (int i = 0; i < m_NeigbourID.Count; ++i)
            {
                IDCount idCnt = m_NeigbourID[i];
                if (idCnt.m_ID == in_ID)
                {
                    idCnt.Decrease();
                    if (idCnt.m_Count == 0)
                    {
                        removeMe = idCnt;
                    }
                }
            }
            if (removeMe != null)
            {
                m_NeigbourID.Remove(removeMe);
            }

            UpdateTile();
        }


        /// <summary>
        /// Counts distinct sides, not segments; HexTilePath destroys the tile when this reaches 0.
        /// </summary>
        public int GetNeighbourCount()
        {
            if (m_NeigbourID != null)
            {
                return m_NeigbourID.Count;
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// With no side, one side or more than three, the current mesh, rotation and scale are left
        /// as they are. Two sides also reset the scale to 1, undoing a mirror set by an earlier
        /// three-way shape.
        /// </summary>
        private void UpdateTile()
        {
            switch (m_NeigbourID.Count)
            {
                case 0:
                    break;
                case 1:
                    return;
                case 2:
                    int nOne = m_NeigbourID[0].m_ID;
                    int nTwo = m_NeigbourID[1].m_ID;

                    WayType wType = GetWayType(nOne, nTwo);
                    Quaternion rotation = Quaternion.Euler(0, GetTileRotation(wType, nOne, nTwo), 0);
                    transform.rotation = rotation;
                    transform.localScale = new Vector3(1, 1, 1);

                    ChangeMesh(wType);
                    return;
                case 3:
                    int n_One = m_NeigbourID[0].m_ID;
                    int n_Two = m_NeigbourID[1].m_ID;
                    int n_Three = m_NeigbourID[2].m_ID;

                    WayType wType2 = GetWayType(n_One, n_Two, n_Three);
                    Quaternion rotation2 = Quaternion.Euler(0, GetTileRotation(wType2, n_One, n_Two, n_Three), 0);
                    transform.rotation = rotation2;

                    ChangeMesh(wType2);

                    return;
                default:
                    break;
            }
        }

        /// <summary>
        /// Takes the shared mesh of the template for in_Type and moves the marker to match that
        /// template.
        /// </summary>
        private void ChangeMesh(WayType in_Type)
        {
            Mesh mesh = null;
            switch (in_Type)
            {
                case WayType.curve:
                    mesh = m_Curve.GetComponent<MeshFilter>().sharedMesh;
                    ChangeMarkerPosition(m_Curve.transform);
                    break;
                case WayType.hardCurve:
                    mesh = m_HardCurve.GetComponent<MeshFilter>().sharedMesh;
                    ChangeMarkerPosition(m_HardCurve.transform);
                    break;
                case WayType.straight:
                    mesh = m_Straigt.GetComponent<MeshFilter>().sharedMesh;
                    ChangeMarkerPosition(m_Straigt.transform);
                    break;
                case WayType.T:
                    mesh = m_T.GetComponent<MeshFilter>().sharedMesh;
                    ChangeMarkerPosition(m_T.transform);
                    break;
                case WayType.Y:
                    mesh = m_Y.GetComponent<MeshFilter>().sharedMesh;
                    ChangeMarkerPosition(m_Y.transform);
                    break;
            }
            GetComponent<MeshFilter>().mesh = mesh;
        }

        private void ChangeMarkerPosition(Transform in_Transform)
        {
            m_Marker.localPosition = in_Transform.GetChild(0).localPosition;
        }
        /// <summary>
        /// Classifies by the circular distance between the two sides, 1 to 3. Example: sides 5 and
        /// 0 differ by 5, which wraps to 1 and gives a hard curve; 1 and 4 differ by 3, opposite
        /// sides, and give a straight piece. Equal IDs give unknown.
        /// </summary>
        private WayType GetWayType(int in_NeighbourNumberOne, int in_NeighbourNumberTwo)
        {
            int diff = Mathf.Abs(in_NeighbourNumberOne - in_NeighbourNumberTwo);
            if (diff > 3)
            {
                diff = 6 - diff;
            }
            switch (diff)
            {
                case 1 :

                    return WayType.hardCurve;
                case 2 :
                    return WayType.curve;
                case 3 :
                    return WayType.straight;
                default :
                    return WayType.unknown;
            }
        }
        /// <summary>
        /// Computes the three circular distances; if any two are equal the shape is T, otherwise Y.
        /// Example: 0, 2, 4 gives 2, 2, 2 (T); 0, 1, 3 gives 1, 2, 3 (Y).
        /// </summary>
        private WayType GetWayType(int in_IDOne, int in_IDTwo, int in_IDThree)
        {

            int diff1 = Mathf.Abs(in_IDOne - in_IDTwo);
            int diff2 = Mathf.Abs(in_IDTwo - in_IDThree);
            int diff3 = Mathf.Abs(in_IDThree - in_IDOne);
            if (diff1 > 3) diff1 = 6 - diff1;
            if (diff2 > 3) diff2 = 6 - diff2;
            if (diff3 > 3) diff3 = 6 - diff3;

            if (diff1 == diff2 || diff2 == diff3 || diff3 == diff1)
            {
                return WayType.T;
            }
            return WayType.Y;
        }



        /// <summary>
        /// Rotates by the lower side times 60 degrees, except where the pair wraps past side 5 to
        /// 0: hard curve 0 and 5 turns to 300, curve 1 and 5 to 300, and curve 0 and 4 to 240, so
        /// the rotation starts at the higher side. Example: straight 1 and 4 gives 60.
        /// </summary>
        private float GetTileRotation(WayType in_Type, int in_IdOne, int in_IdTwo)
        {
            switch (in_Type)
            {
                case WayType.straight:
                    return Mathf.Min(in_IdOne, in_IdTwo) * 60;
                case WayType.hardCurve:
                    if (in_IdOne + in_IdTwo == 5 && Mathf.Min(in_IdOne, in_IdTwo) == 0)
                    {
                        return 300;
                    }
                    return Mathf.Min(in_IdOne, in_IdTwo) * 60;
                case WayType.curve:
                    if (in_IdOne + in_IdTwo == 6 && Mathf.Min(in_IdOne, in_IdTwo) == 1)
                    {
                        return 300;
                    }
                    if (in_IdOne + in_IdTwo == 4 && Mathf.Min(in_IdOne, in_IdTwo) == 0)
                    {
                        return 240;
                    }

                    return Mathf.Min(in_IdOne, in_IdTwo) * 60;
                default :
                    return 0;

            }
        }

        /// <summary>
        /// A T is turned by the first stored side only. For a Y the three sides are sorted
        /// ascending, then the plain differences between neighbours choose the rotation and whether
        /// the z scale is set to -1 to mirror the mesh. Example: 3, 0, 1 sorts to 0, 1, 3; gaps 1
        /// then 2 give a mirror and 180 degrees.
        /// </summary>
        private float GetTileRotation(WayType in_Type, int in_IdOne, int in_IdTwo, int in_IdThree)
        {
            if (in_Type == WayType.T)
            {
                return in_IdOne * 60;
            }
            int tmpNum = 0;
            if (in_IdOne > in_IdTwo)
            {
                tmpNum = in_IdOne;
                in_IdOne = in_IdTwo;
                in_IdTwo = tmpNum;
            }
            if (in_IdOne > in_IdThree)
            {
                tmpNum = in_IdOne;
                in_IdOne = in_IdThree;
                in_IdThree = tmpNum;
            }
            if (in_IdTwo > in_IdThree)
            {
                tmpNum = in_IdTwo;
                in_IdTwo = in_IdThree;
                in_IdThree = tmpNum;
            }

            switch (Distance(in_IdOne, in_IdTwo))
            {
                case 1:
                    int distance = Distance(in_IdTwo, in_IdThree);
                    if (distance == 2)
                    {
                        transform.localScale = new Vector3(1, 1, -1);
                        return 60*in_IdThree;
                    }
                    if (distance == 3)
                    {
                        transform.localScale = new Vector3(1, 1, 1);
                        return 60*in_IdThree;
                    }
                    break;
                case 2:
                    distance = Distance(in_IdTwo, in_IdThree);
                    if (distance == 3)
                    {
                        transform.localScale = new Vector3(1, 1, -1);
                        return 60* in_IdTwo ;
                    }
                    if (distance == 1)
                    {
                        transform.localScale = new Vector3(1, 1, 1);
                        return 60*  in_IdOne;
                    }
                    break;
                case 3:
                    distance = Distance(in_IdTwo, in_IdThree);
                    if (distance == 1)
                    {
                        transform.localScale = new Vector3(1, 1, -1);
                        return 60*in_IdOne;
                    }
                    if (distance == 2)
                    {
                        transform.localScale = new Vector3(1, 1, 1);
                        return 60*in_IdTwo;
                    }
                    break;
            }
            // Combinations not matched above return 0 and keep the previous scale.
            return 0;
        }

        /// <summary>
        /// Plain absolute difference, without wrapping around from side 5 to 0.
        /// </summary>
        private int Distance(int int1, int in2)
        {
            return Mathf.Abs(in2 - int1);
        }
    }
}
