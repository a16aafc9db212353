/*
 * Builds up mines over time and throws them one at a time at random path tiles within the unit's
 * range of influence. LateUpdate initialises the state on its first frame, keeps the bee rotated
 * to the last throw direction and adds ready mines on a cooldown. OnUpdate starts a ThrowMine
 * coroutine whenever a mine is ready and no throw is running. The coroutine spawns the mine, picks
 * the next target tile and clears the throwing flag. Mine explosion callbacks keep m_ThrownMines
 * and m_MineCounter in step, and the oldest mine is detonated once the count passes the limit.
 */
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace DorneBex.BaF.Units
{
    // For defensive towers
    public class MineThrowState : TowerBaseState
    {
        [SerializeField] private Transform m_Bee = null;
        [SerializeField] private Animator m_Animatior = null;

        private List<AxialCoords> m_PossibleTargetCoords = null;
        /// <summary>
        /// Thrown mines in throw order, so index 0 is always the oldest one still counted.
        /// </summary>
        private List<Weapon> m_ThrownMines = new List<Weapon>();
        private float m_Cooldown = 0f;
        private AxialCoords m_CurrentTargetCoords;
        /// <summary>
        /// Mines thrown and not yet removed through OnMineExplode.
        /// </summary>
        private int m_MineCounter = 0;
        private int m_MaxMines;
        /// <summary>
        /// Snapped yaw from GetDiscreteRotation; LateUpdate subtracts 60 before applying it.
        /// </summary>
        private float m_BeeAngle;

        [SerializeField] private int m_ReadyMines = 0;
        private bool m_IsThrowingMine;
        /// <summary>
        /// Vector3.zero means no neighbouring desert tile was found for the current target.
        /// </summary>
        private Vector3 m_NeighbourTarget;

        private HexGrid m_HexGrid;
        bool wasInitialized = false;


        private void LateUpdate()
        {
            // Init runs lazily here rather than in OnEnter, and only once per component.
            if (!wasInitialized)
            {
                Init();
            }

            // Bee's rotation
            Vector3 rotation = m_Bee.transform.rotation.eulerAngles;
            rotation.y = m_BeeAngle - 60;
            Quaternion qRotation = Quaternion.Euler(rotation);
            m_Bee.transform.rotation = qRotation;

            // Lower efficiency slows the countdown, so mines build up more slowly.
            m_Cooldown -= Time.deltaTime * m_FriendlyUnitData.currentEfficiency;
            if (m_Cooldown <= 0f)
            {
                m_ReadyMines += 1;
                // Caps ready plus outstanding mines at the limit, e.g. max 3 with 2 out gives at
                // most 1 ready.
                m_ReadyMines = Mathf.Min(m_ReadyMines, m_MaxMines - m_MineCounter);

                float fireRate = m_WeaponData.levelProgression.fireRate.GetValueAtLevel(m_FriendlyUnitData.level, FriendlyUnitData.MAX_LEVEL, m_WeaponData.fireRate);
                // A fire rate of 0.5 gives a 2 second cooldown.
                m_Cooldown = 1f / fireRate;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        void Init()
        {
            List<CustomAttribute> customAttributes = m_UnitAttributes.customAttributes;
            CustomAttribute maxMines = customAttributes.Find(o => o.type == CustomAttribute.AttributeType.NumberOfMines);
            m_MaxMines = (int)maxMines.floatValue;

            m_HexGrid = Level.Instance().GetHexGrid();
            // Unsubscribing first stops the handler from being added twice when the state
            // re-enters.
            m_Animatior.GetComponent<AnimationEventReceiver>().OnAnimationEventReceived -= OnAnimationFinished;
            m_Animatior.GetComponent<AnimationEventReceiver>().OnAnimationEventReceived += OnAnimationFinished;

            // Target tiles are computed once and then reused for every throw.
            if(m_PossibleTargetCoords == null)
            {
                FindPossibleTargets();
                SetNextTargetTile();
            }

            wasInitialized = true;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // default(AxialCoords) marks that no path tile was in range.
            if (m_CurrentTargetCoords == default(AxialCoords) || m_MineCounter > m_MaxMines)
            {
                return;
            }

            if (m_ReadyMines > 0)
            {
                // The flag stays set until the coroutine ends, so only one throw runs at a time.
                if (!m_IsThrowingMine)
                {
                    HexTile hexTile = m_HexGrid.GetHexTile(m_CurrentTargetCoords);

                    m_IsThrowingMine = true;
                    Vector3 targetPosition = hexTile.transform.position;
                    Vector3 originPosition = m_AIController.unit.transform.position;

                    m_NeighbourTarget = GetTargetNeighbourPosition();

                    if (m_NeighbourTarget != Vector3.zero)
                    {
                        // Aims at a random point on the segment between the target tile and a
                        // neighbouring desert tile.
                        targetPosition = Vector3.Lerp(targetPosition, m_NeighbourTarget, UnityEngine.Random.value);
                    }

                    // Flattening both points keeps the look rotation purely horizontal.
                    targetPosition.y = 0;
                    originPosition.y = 0;

                    Vector3 direction = (targetPosition - originPosition).normalized;
                    Quaternion lookRotation = Quaternion.LookRotation(direction);
                    m_BeeAngle = GetDiscreteRotation(lookRotation.eulerAngles.y);

                    StartCoroutine(ThrowMine(m_CurrentTargetCoords));
                }
            }
        }

        public override void OnExit()
        {
            m_Animatior.GetComponent<AnimationEventReceiver>().OnAnimationEventReceived -= OnAnimationFinished;
            m_IsThrowingMine = false;
            base.OnExit();
        }

        Vector3 GetTargetNeighbourPosition()
        {
            if (m_CurrentTargetCoords != default(AxialCoords))
            {
                List<Vector3> neighbourPos = new List<Vector3>();
                AxialCoords[] aroundCoords = AxialCoords.GetAllNeighborCoords(m_CurrentTargetCoords);

                // Scans only in-range path tiles, so a neighbour outside the range is never
                // picked.
                for (int i = 0; i < m_PossibleTargetCoords.Count; i++)
                {
                    for (int j = 0; j < aroundCoords.Length; j++)
                    {
                        if (m_PossibleTargetCoords[i] == aroundCoords[j])
                        {
                            HexTile hex = m_HexGrid.GetHexTile(m_PossibleTargetCoords[i]);
                            if (hex != null)
                            {
                                if (hex.hexTileType == HexTile.TileType.Desert)
                                {
                                    neighbourPos.Add(hex.transform.position);
                                    // Leaves the inner loop, so each candidate tile is added at
                                    // most once.
                                    break;
                                }
                            }
                        }
                    }
                }

                if (neighbourPos.Count > 0)
                {
                    return neighbourPos[UnityEngine.Random.Range(0, neighbourPos.Count)];
                }
            }
            return Vector3.zero;
        }

        void SetNextTargetTile()
        {
            if(m_PossibleTargetCoords.Count == 0)
            {
                m_CurrentTargetCoords = default(AxialCoords);
                return;
            }
            int randomTileIndex = UnityEngine.Random.Range(0, m_PossibleTargetCoords.Count);
            m_CurrentTargetCoords = m_PossibleTargetCoords[randomTileIndex];
        }

        IEnumerator ThrowMine(AxialCoords in_Coords)
        {
            m_Animatior.SetTrigger("Throw");
            // The mine spawns one second after the throw animation is triggered.
            yield return new WaitForSeconds(1f);

            Weapon projectile = UnitManager.Instance().CreateWeapon(m_WeaponData.weaponType);
            projectile.transform.position = m_ProjectileSpawnPoint.position;
            projectile.Initialise(m_FriendlyUnitData, m_ProjectileSpawnPoint.forward, null);

            // The cast requires the weapon type's prefab to be a Mine.
            Mine mine = (Mine)projectile;
            mine.OnMineExplode += OnMineExplode;

            Vector3 targetPosition = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(in_Coords);

            if (m_NeighbourTarget != Vector3.zero)
            {
                // A fresh random fraction is drawn here, so the landing point lies on the same
                // segment but usually not at the exact point the bee faced.
                targetPosition = Vector3.Lerp(targetPosition, m_NeighbourTarget, UnityEngine.Random.value);
            }

            mine.SetTargetCoords(targetPosition);

            m_MineCounter++;
            m_ReadyMines--;
            m_ThrownMines.Add(projectile);

            // Passing the limit removes the first-thrown mine from the list and detonates it.
            if(m_MineCounter > m_MaxMines)
            {
                Weapon oldMine = m_ThrownMines[0];
                m_ThrownMines.RemoveAt(0);
                (oldMine as Mine).DoExplode();
            }

            // The 0.75 s pause is added to the 1 s wait, so throws are at least 1.75 s apart.
            yield return new WaitForSeconds(0.75f);
            SetNextTargetTile();
            m_IsThrowingMine = false;
        }

        void FindPossibleTargets()
        {
            m_PossibleTargetCoords = new List<AxialCoords>();
            // The range is truncated to whole tiles around the unit's own coordinates.
            m_PossibleTargetCoords = PathUtils.GetPathCoordsInRange(m_AIController.unit.coords, (int)m_UnitAttributes.rangeOfInfluence);
        }

        float GetDiscreteRotation(float angle)
        {
            // Snaps to the nearest multiple of 60 plus 60. For example, 95 gives rem 35 and factor
            // 1, which rises to 3 and returns 180. LateUpdate then applies 120.
            int angle_int = (int)angle;
            int rem = angle_int % 60;
            int factor = (angle_int - rem) / 60;

            factor++;

            if (rem >= 30)
            {
                factor++;
            }

            return factor * 60;
        }

        public int readyMines
        {
            get
            {
                return m_ReadyMines;
            }
        }

        private void OnMineExplode(Mine in_Mine)
        {
            try
            {
                // Unsubscribing stops a second callback from the same mine from decrementing the
                // counter again.
                in_Mine.OnMineExplode -= OnMineExplode;
                // If the oldest mine was already taken out of the list before DoExplode, this
                // Remove finds nothing and changes nothing.
                m_ThrownMines.Remove(in_Mine);
                m_MineCounter--;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnAnimationFinished(string in_Value)
        {
            try
            {

            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
