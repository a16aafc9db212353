/*
 * Spreads a level's honeydew over all HoneyDewFog tiles once per scene and drives the fog
 * particles on those tiles. The first Start to run calls SpreadHoneyDew. It works out the total
 * from the level config, sets it to zero while a level countdown still has time left, and caches
 * it in the static m_Amount. It then hands it out in random chunks to each tile's
 * ResourceContainer. Each tile plays its fog particles if that shared amount is positive and
 * otherwise reports itself unfogged; DisableFog stops the particles. Awake resets the static
 * guard, which relies on Unity running every scene object's Awake before any Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.Utils;
using DorneBex.BaF.Config;
using static DorneBex.Utils.SystemTime;

namespace DorneBex.BaF.Game
{
    
    public class HoneyDewFog : MonoBehaviour
    {


        /// <summary>
        /// Static guard shared by all instances, so the honeydew is spread only once per scene even
        /// though every tile's Start calls SpreadHoneyDew.
        /// </summary>
        private static bool m_wasSpreed;
        [SerializeField] private GlobalParticleInstance[] m_FogParticleSystem;
        private ResourceContainer m_Container;

        private bool m_Fogged = true;
        public bool fogged
        {
            get
            {
                return m_Fogged;
            }
        }

        /// <summary>
        /// Static total set by SpreadHoneyDew; every tile reads the same value in Start to decide
        /// whether to show fog.
        /// </summary>
        private static int m_Amount;

        void Awake()
        {
            m_wasSpreed = false;
        }
        void Start()
        {
            m_Container = GetComponent<ResourceContainer>();
            SpreadHoneyDew();
            if (m_Amount > 0)
            {
                for (int i = 0; i < m_FogParticleSystem.Length; i++)
                {
                    m_FogParticleSystem[i].Play();
                }
            }
            else
            {
                m_Fogged = false;
            }
        }

        public void DisableFog()
        {
            foreach(GlobalParticleInstance particle in m_FogParticleSystem)
            {
                particle.Stop();
            }

            m_Fogged = false;
        }

        public static void SpreadHoneyDew()
        {
            // Later calls return at once; only the first call fills the containers.
            if (m_wasSpreed == true) return;
            
                // The multiplier is applied and cast to int before the integer division, which
                // truncates. Example: honeyDewAmount 10 gives (int)20.0 = 20, and with
                // maxHoneyDewMultiplier 4 the total is 5.
                int remainingAmount = (int)(Level.Instance().levelFile.config.honeyDewAmount * LevelConfig.HONEYDEW_MULTIPLYER) / Level.Instance().maxHoneyDewMultiplier;

                // While the level countdown is active and has seconds left, nothing is spread, and
                // m_Amount becomes 0, so no tile shows fog.
                if (Countdown.IsLevelCountdownActive(Level.Instance().levelFile))
                {
                    Countdown countdown = Countdown.LoadLevelFileCountdown(Level.Instance().levelFile);
                    if(countdown != null && countdown.GetRemainingSeconds() > 0)
                    {
                        remainingAmount = 0;
                    }
                }

                m_Amount = remainingAmount;
                m_wasSpreed = true;


            HoneyDewFog[] fog = FindObjectsOfType<HoneyDewFog>();
            // Each pass gives every tile one chunk; once the total runs out, the rest of that pass
            // adds 0.
            while (remainingAmount > 0)
            {
                foreach (HoneyDewFog node in fog)
                {
                    ResourceContainer nodeContainer = node.gameObject.GetComponent<ResourceContainer>();
                    // Random.Range with int bounds excludes the maximum, so a chunk is 1 to 3,
                    // capped at what is left. Example: with 2 left and a roll of 3, the tile gets
                    // 2 and the total reaches 0.
                    int addHoneyDew = Mathf.Min(Random.Range(1, 4), remainingAmount);
                    remainingAmount -= addHoneyDew;
                    nodeContainer.AddResources(FieldResource.ResourceType.HoneyDew, addHoneyDew);

                }



            }

        }
    }
}
