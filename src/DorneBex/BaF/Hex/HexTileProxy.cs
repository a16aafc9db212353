using UnityEngine;

/// <summary>
/// Attach this to hex tiles that arent necesarily part of the HexGrid - defines the hex coords of the object
/// </summary>
namespace DorneBex.BaF.Hex
{
    public class HexTileProxy : MonoBehaviour
    {
        [SerializeField]
        private HexTile      m_ProxyTarget = null;

        private AxialCoords  m_ProxyCoords = AxialCoords.zero;

        public HexTile target
        {
            get { return m_ProxyTarget; }
            set { m_ProxyTarget = value; }
        }

        public AxialCoords proxyCoords
        {
            get
            {
                if (m_ProxyCoords == AxialCoords.zero && m_ProxyTarget != null)
                {
                    m_ProxyCoords = m_ProxyTarget.coords;
                }

                return m_ProxyCoords;
            }
        }
    }
}
