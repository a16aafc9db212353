/*
 * Plays a resource particle effect on a hex tile only while the tile is inside the main camera's
 * view. On its first call, HexTileSFXPlay instantiates the prefab, takes its ParticleSystem and
 * parents it half a unit above the tile. Each call then stops the effect if the tile's position
 * lies outside the viewport, and otherwise starts it if it is stopped. Visibility is checked only
 * when the method is called, so it does not follow camera movement between calls.
 */
using UnityEngine;

namespace DorneBex.BaF.SFX
{
    public class HexTileResourceSFX : MonoBehaviour
    {
        [SerializeField] private Transform m_EffectPrefab;
        [SerializeField] private bool m_Collect;

        private ParticleSystem m_EffectInstance;

        

        void Start()
        {
            m_Collect = false;
        }

        public void HexTileSFXPlay()
        {
            if (m_EffectInstance == null)
            {
                m_EffectInstance = Instantiate(m_EffectPrefab).GetComponent<ParticleSystem>();
                m_EffectInstance.transform.parent = transform;
                m_EffectInstance.transform.localPosition = new Vector3(0.0f, 0.5f, 0.0f);
            }

            Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);
            // Viewport coordinates run 0 to 1, and the edges count as off-screen. Example: a tile
            // at x 1.0 stops the effect, while x 0.5 and y 0.5 keep it playing.
            if (viewPos.x >= 1.0f || viewPos.x <= 0.0f || viewPos.y <= 0.0f || viewPos.y >= 1.0f)
            {
                m_EffectInstance.Stop();
            }
            else if (m_EffectInstance.isStopped == true)
            {
                m_EffectInstance.Play();
            }
        }
    }
}
