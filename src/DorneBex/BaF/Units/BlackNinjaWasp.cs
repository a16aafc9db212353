/*
 * Runs a one-shot special attack in which this object hops from enemy to enemy and damages each
 * one. Attack plays a start sound, sends an analytics event and starts AttackRangeRoutine. That
 * routine waits, jumps to one enemy, and then keeps gathering enemies within a small sphere around
 * its new position, so it chains through nearby groups. When none are close it falls back to any
 * enemy in the scene. Start loads damage and cooldown from the unit database, so it must run
 * before Attack for the configured damage to apply.
 */
namespace DorneBex.BaF.Units
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Config;
    using Audio;
    using UnityServices;
    using Game;

    public class BlackNinjaWasp : MonoBehaviour
    {

        [SerializeField]
        private LayerMask m_EnemyLayer =0;

        private float m_CooldownTime = 0;
        [SerializeField]
        private float m_TimeToReachNextEnemy = 0.25f;
        private float m_Damage = 10;
        private float m_SearchForEnemyRange = 2;

        void Start ()
        {
            // Replaces the inspector default of 10 with the database value for this special unit
            // type.
            m_Damage = GameParams.unitDB.GetSpecialUnitData (UnitManager.SpecialUnityType.BlackNinjaWasp).damage;
            m_CooldownTime = GameParams.unitDB.GetSpecialUnitData (UnitManager.SpecialUnityType.BlackNinjaWasp).cooldownTime;
        }

        public void Attack ()
        {
            EnemyMobileUnit[] enemys = GameObject.FindObjectsOfType<EnemyMobileUnit> ();
            StartCoroutine (AttackRangeRoutine ());
            AudioManager.PlaySound (SoundType.Game_NinjaWasp_Start, false);
            string eventName = UnityAnalyticsIntegration.EVENT_BLACK_NINJA_WASP;

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // For example, level number 7 gives the value "Level_7".
            parameters.Add(UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" +Level.Instance().CurrentLevelFile.levelNumber);

            UnityAnalyticsIntegration.CustomEvent(eventName, parameters);
        }

        /// <summary>
        /// Visits each enemy of a fixed array once, in array order. It skips destroyed and cloaked
        /// enemies and waits m_TimeToReachNextEnemy before each hit.
        /// </summary>
        IEnumerator AttackRoutine (EnemyMobileUnit[] in_Enemies)
        {
            yield return new WaitForSeconds (2.0f);
            bool isAtFirstEnemy = true;
            for (int i = 0; i < in_Enemies.Length; i++)
            {
                if (in_Enemies [i] != null)
                {

                    if(in_Enemies[i].GetComponent<EnemyUnitData>().isCurrentlyCloaked)
                    {
                        continue;
                    }
                    yield return new WaitForSeconds (m_TimeToReachNextEnemy);
                    transform.position = in_Enemies [i].transform.position + new Vector3 (0, 0.5f, 0);
                    in_Enemies [i].TakeDamage (m_Damage);
                    AudioManager.PlaySound (SoundType.Game_NinjaWasp_Hit, false);
                }
            }

            yield return new WaitForSeconds (0.5f);
            AudioManager.PlaySound (SoundType.Game_NinjaWasp_End, false);
        }


        IEnumerator AttackRangeRoutine ()
        {
            // The start sound plays at once in Attack, and the first hit comes two seconds after
            // it.
            yield return new WaitForSeconds (2.0f);
            EnemyMobileUnit currentEnemy = GameObject.FindObjectOfType<EnemyMobileUnit> ();
            List<EnemyMobileUnit> enemys = new List<EnemyMobileUnit> ();

            enemys.Add (currentEnemy);
            if (currentEnemy == null)
            {
                yield return true;
            }
            bool isAtFirstEnemy = true;
            // Each pass hits every live, enabled enemy in the list. With three enemies and the
            // 0.25 s default, a pass takes 0.75 s. The loop ends only when both the range search
            // and the scene-wide fallback find nothing.
            while (true)
            {
                for (int i = 0; i < enemys.Count; i++)
                {
                    if (enemys [i] != null && enemys [i].enabled )
                    {
                        yield return new WaitForSeconds (m_TimeToReachNextEnemy);
                        if (isAtFirstEnemy)
                        {
                            isAtFirstEnemy = false;
                            // Passing true finds the child effect even while it is inactive; it is
                            // switched on once, at the first hit.
                            GetComponentInChildren<ParticleSystem> (true).gameObject.SetActive (true);
                        }
                        transform.position = enemys [i].transform.position + new Vector3 (0, 0.5f, 0);
                        enemys [i].TakeDamage (m_Damage);
                        AudioManager.PlaySound (SoundType.Game_NinjaWasp_Hit, enemys [i].transform.position, false);
                    }
                }

                // The search is centred on the last enemy hit, because the object was moved there.
                enemys = GetEnemysInRange ();
                if (enemys.Count == 0)
                {
                    currentEnemy = GameObject.FindObjectOfType<EnemyMobileUnit> ();
                    if (currentEnemy != null && currentEnemy.enabled)
                    {
                        enemys.Add (currentEnemy);
                    }
                }
                if (enemys.Count == 0)
                {
                    break;
                }
            }
            yield return new WaitForSeconds (0.5f);
            AudioManager.PlaySound (SoundType.Game_NinjaWasp_End, false); 
        }

        private List<EnemyMobileUnit> GetEnemysInRange ()
        {
            List<EnemyMobileUnit> enemys = new List<EnemyMobileUnit> ();
            // The list is not filtered for repeats, so an enemy with several colliders on the
            // layer is added once per collider.
            Collider[] collider = Physics.OverlapSphere (transform.position, m_SearchForEnemyRange, m_EnemyLayer.value);

            for (int i = 0; i < collider.Length; i++)
            {
                EnemyMobileUnit enemy = collider [i].GetComponent<EnemyMobileUnit> ();
                if (enemy != null && enemy.enabled)
                {
                    enemys.Add (enemy);
                }
            }
            return enemys;
        }

    }
}
