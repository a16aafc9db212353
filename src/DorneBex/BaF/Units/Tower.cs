using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.UI;
using DorneBex.BaF.Hex;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;

/** @class Tower
 * @brief This class represents the Tower that replaces Farmers in Bug and Flowers.
 *
 * The primary objective of this class is to represent the Tower, give it AI behaviour for defending
 * against approaching enemies, and to respond to player touch events that determine the actions that
 * it should perorm.
 */
namespace DorneBex.BaF.Units
{
    [RequireComponent(typeof(Game.ResourceContainer))]
    public class Tower : Building
    {
        [SerializeField] private GameObject m_WorkerBeeRenderer;
        [SerializeField] private StatusIconController m_StatusIconPrefab;
        [SerializeField] private RangeOfInfluenceVisController m_ROIVisPrefab;

        //
        // Adding flag! 
        //
        [SerializeField] private LevelFlagController m_FlagControllerPrefab;
        
        /**
         * This is the link to the anchor on the actual renderer to which the flag staff should be attached.
         * This was mostly added for the Costume Tower 1
         */
        [SerializeField] private Transform m_FlagStaffAnchor;

        /**
         * This is the height where the flag begins to stick up above the tower. 
         * This was mostly added for the Costume Tower 1
         */
        [SerializeField] private float m_FlagStaffHeight = 1.0f;
        
        /**
         * This is the turret where should look towards the the path
         */
        [SerializeField] private Transform m_Turret;

        private MobileUnit m_WorkerBee = null;

        private StatusIconController m_StatusIconInstance = null;
        private RangeOfInfluenceVisController m_ROIVisInstance = null;

        //
        // Adding flag! 
        //
        private LevelFlagController m_FlagControllerInstance = null;

        [SerializeField] private float m_StatusIconYPosition = 1.0f;
        [SerializeField] private float m_StatusIconDistance = 0.6f;

        private Infection m_InfectionFX = null;
        private InfectionHealing m_HealingFX = null;

        private bool m_HasEnoughNectar = true;

        public delegate void DelegateTowerActivated( Tower in_Tower );
        public delegate void DelegateTowerDeactivated( Tower in_Tower );
        public delegate void DelegateTowerDemounted( Tower in_Tower );
        public delegate void DelegateTowerMounted( Tower in_Tower );

        /// For the tower it is a delegate which has no arguments and returns void
        public delegate void DelegateTurretRotationOverride();

        /// An event where subscribed objects are notified when a WorkerBee has been
        /// mounted onto a tower.
        public static event DelegateTowerMounted OnTowerMounted;

        /// An event where subscribed objects are notified when a WorkerBee has been
        /// demounted from a tower.
        public static event DelegateTowerDemounted OnTowerDemounted;

        /// An event where subscribed objects are notified when a Tower is deactivated
        /// because of nectar shortage.
        public static event DelegateTowerDeactivated OnTowerDeactivated;

        /// An event where subscribed objects are notified when a Tower's nectar
        /// shortage has ended.
        public static event DelegateTowerActivated OnTowerActivated;
        public event DelegateTurretRotationOverride OnTurretRotationOverride; // This is for overriding the Turret rotation, for the SpecialTower

        protected override void OnEnabled()
        {
            base.OnEnabled();

            (m_UnitData as FriendlyUnitData).OnUnitLevelUp -= OnLevelUp;
            (m_UnitData as FriendlyUnitData).OnUnitLevelUp += OnLevelUp;

            m_InfectionFX = GetComponent<Infection>();
            m_HealingFX = GetComponent<InfectionHealing>();

            // If there is no status icon instance assigned, spawn one in
            if (m_StatusIconInstance == null)
            {
                m_StatusIconInstance = ObjectPool.Spawn(m_StatusIconPrefab, this.transform);
                m_StatusIconInstance.transform.localPosition = Vector3.zero;
                m_StatusIconInstance.transform.rotation = Quaternion.identity;
                m_StatusIconInstance.Initialise(this, m_StatusIconYPosition, m_StatusIconDistance);
            }

            // If there was indeed no Worker in this tower
            // Deactivate the tower if does not have a WorkerBee
            if (!isMounted)
            {
                // Inform about demount
                if (Tower.OnTowerDemounted != null)
                {
                    Tower.OnTowerDemounted(this);
                }
                Deactivate();
            }
            // Activate the tower if it has a WorkerBee
            else
            {
                // Inform about mount
                if (Tower.OnTowerMounted != null)
                {
                    Tower.OnTowerMounted(this);
                }

                Activate();

                Level.OnInfectionHealingStarted -= HandleInfectionHealingStarted;
                Level.OnInfectionHealingStarted += HandleInfectionHealingStarted;

                Level.OnInfectionHealingEnded -= HandleInfectionHealingEnded;
                Level.OnInfectionHealingEnded += HandleInfectionHealingEnded;
            }
        }

        protected override void OnDisabled()
        {
            base.OnDisabled();

            // Return to the pool.
            if (m_StatusIconInstance != null)
            {
                ObjectPool.Despawn(m_StatusIconInstance.gameObject);
                m_StatusIconInstance = null;
            }

            Level.OnInfectionHealingStarted -= HandleInfectionHealingStarted;
            Level.OnInfectionHealingEnded -= HandleInfectionHealingEnded;
        }

        private IEnumerator DeactivateStatusIcon()
        {
            if (m_StatusIconInstance != null)
            {
                yield return new WaitForEndOfFrame();
                ObjectPool.Despawn(m_StatusIconInstance.gameObject);
                m_StatusIconInstance = null;
            }

            yield break;
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnDestroyed()
        {

            base.OnDestroyed();
        }

        private void Deactivate()
        {
            if (m_AIController != null)
            {
                m_AIController.StopCurrentTaskCommand();
                m_AIController.ExecuteTaskCommand(new SetStateTaskCommand<TowerSleepState>());
                m_AIController.isIdle = true;

                AudioManager.PlaySound(SoundType.Game_TowerDeactivate, transform.position);

                if (m_WorkerBee == null)
                {
                    if (m_AIController.animator.runtimeAnimatorController != null)
                    {
                        m_AIController.animator.SetFloat("Scale", 0f);
                    }
                    else if (m_WorkerBeeRenderer != null)
                    {
                        m_WorkerBeeRenderer.transform.localScale = Vector3.zero;
                    }
                }
            }
        }

        private void Activate()
        {
            if (m_AIController != null && m_WorkerBee != null)
            {
                m_AIController.StopCurrentTaskCommand();
                m_AIController.isIdle = false;

                AudioManager.PlaySound(SoundType.Game_TowerActivate, transform.position);

                if (!m_HasEnoughNectar)
                {
                    if (OnTowerDeactivated != null)
                    {
                        OnTowerDeactivated(this);
                    }
                }

                Animator animator = GetComponentInChildren<Animator>();

                if (animator.runtimeAnimatorController != null)
                {
                    animator.SetFloat("Scale", 1f);
                }
                else if (m_WorkerBeeRenderer != null)
                {
                    m_WorkerBeeRenderer.transform.localScale = Vector3.one;
                }
            }
        }

        public void StartNectarShortage()
        {
            if (OnTowerDeactivated != null)
            {
                OnTowerDeactivated(this);
            }
        }

        public void StopNectarShortage()
        {
            if (OnTowerActivated != null)
            {
                OnTowerActivated(this);
            }
        }

        // Here we actually initialise the reference to the WorkerBee
        public void MountWorkerBee(MobileUnit in_WorkerBee)
        {
            if (m_WorkerBee == null && in_WorkerBee != null)
            {
                // Set the reference to the WorkerBee
                m_WorkerBee = in_WorkerBee;

                // Set the WorkerBee position to the tower's
                m_WorkerBee.transform.position = this.transform.position;
                m_WorkerBee.gameObject.SetActive(false);

                Level.Instance().RegisterMountedBee(in_WorkerBee, this);

                // Inform about the mount
                if (Tower.OnTowerMounted != null)
                {
                    Tower.OnTowerMounted(this);
                }

                Activate();

                m_InfectionFX.Show((m_WorkerBee as WorkerBee).isInfected);
                m_HealingFX.Show((m_WorkerBee as WorkerBee).isHealing);

                Level.OnInfectionHealingStarted -= HandleInfectionHealingStarted;
                Level.OnInfectionHealingStarted += HandleInfectionHealingStarted;

                Level.OnInfectionHealingEnded -= HandleInfectionHealingEnded;
                Level.OnInfectionHealingEnded += HandleInfectionHealingEnded;
            }
        }

        // Essentially, this method finds the demounted WorkerBee and spawns it
        // next to the tower. It inform listeners and also deactivates the tower.
        public void DemountWorkerBee(AxialCoords in_TargetCoords = new AxialCoords(), bool in_Deactivate = true)
        {
            // Make sure a WorkerBee has already been mounted
            if (m_WorkerBee != null)
            {
                AxialCoords TargetCoords;

                // Check whether a target spawn cell has been set.
                if (in_TargetCoords != new AxialCoords())
                {
                    // Utilize the set target spawn cell.
                    TargetCoords = in_TargetCoords;
                }
                else
                {
                    // Utilize the closest free tile as a target spawn cell.
                    TargetCoords = m_HexGrid.FindFreeHexTile(coords, false).coords;
                }

                // Set the position of the WorkerBee to a location on the screen next to the tower
                m_WorkerBee.transform.position = m_HexGrid.ConvertAxialCoordsToWorldCoords(TargetCoords);

                Level.Instance().DeregisterMountedBee(m_WorkerBee, this);

                if ((m_WorkerBee as WorkerBee).isInfected)
                {
                    (m_WorkerBee as WorkerBee).StartHealing();
                }

                // First re-activate the WorkerBee
                m_WorkerBee.gameObject.SetActive(true);

                // Then reset the reference to null so that new WorkerBees can be mounted
                m_WorkerBee = null;

                // Inform about the demount
                if (Tower.OnTowerDemounted != null)
                {
                    Tower.OnTowerDemounted(this);
                }

                if (in_Deactivate == true)
                {
                    // Deactivate the tower
                    Deactivate();
                }

                m_InfectionFX.Show(false);
                m_HealingFX.Show(false);

                Level.OnInfectionHealingStarted -= HandleInfectionHealingStarted;
                Level.OnInfectionHealingEnded -= HandleInfectionHealingEnded;
            }
        }

        protected override void OnSpawned()
        {
            try
            {
                base.OnSpawned();

                if (m_ROIVisPrefab != null && m_ROIVisInstance == null)
                {
                    m_ROIVisInstance = Instantiate(m_ROIVisPrefab);
                    m_ROIVisInstance.Initialise(m_UnitData as FriendlyUnitData);
                }

                //
                // Adding flag! 
                //
                if (m_FlagControllerPrefab != null && m_FlagControllerInstance == null) 
                {
                    m_FlagControllerInstance = Instantiate (m_FlagControllerPrefab);
                }
                
                if (m_FlagControllerInstance != null) 
                {
                    m_FlagControllerInstance.Initialise(m_UnitData as FriendlyUnitData, m_FlagStaffAnchor, m_FlagStaffHeight);
                }

                if (!isMounted)
                {
                    Deactivate();
                }
                else
                {
                    Activate();
                }
                StartCoroutine(TurnToPath());


            }
            catch (Exception arg)
            {
                ExceptionHandler.HandleException(arg);
            }
        }



        IEnumerator TurnToPath()
        {
            yield return new WaitForEndOfFrame(); //waitfor the other script to  finish modifying the maybe same transform

            HashSet<AxialCoords> PathCoords = PathUtils.GetAllPathCoords();

            bool PathTileFound = false;
            AxialCoords result = new AxialCoords();
            int radius = 1; // Start at one to avoid including the same tile as the tower is on itself.


            // This loop generates the "all coords" like a spiral until it find the path tile
            // This turns the turret to look at the first path tile found
            while ((radius < 10) && (PathTileFound == false))
            { 
                List<AxialCoords> coordList = HexGridUtils.GetCoordRing(m_Coords, radius);

                int tempSize = coordList.Count;
                for (int i = 0; i < tempSize; ++i) //go through all of the coordinate found
                {
                    if (PathCoords.Contains(coordList[i]))
                    {
                        result = coordList[i];
                        PathTileFound = true;
                        break;
                    }
                }
                radius++;
            }

            if (PathTileFound == true)
            {
                Vector3 PathWorldPosition = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(result);
                Vector3 OwnWorldPosition = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(coords);
                Vector3 direction = (PathWorldPosition - OwnWorldPosition).normalized;
                m_Turret.rotation = Quaternion.LookRotation(direction, Vector3.up);
            }

            yield return null;
        }

        protected override void OnDespawned()
        {
            try
            {
                base.OnDespawned();

                if (m_StatusIconInstance != null)
                {
                    ObjectPool.Despawn(m_StatusIconInstance.gameObject);
                    m_StatusIconInstance = null;
                }
            }
            catch (Exception arg)
            {
                ExceptionHandler.HandleException(arg);
            }
        }

        private void OnLevelUp(FriendlyUnitData in_UnitData, int in_NewLevel)
        {
            try
            {
                UpdateProximityCollider();
            }
            catch (Exception arg)
            {
                ExceptionHandler.HandleException(arg);
            }
        }

        private void HandleInfectionHealingEnded()
        {
            try
            {
                m_InfectionFX.Show(false);
                m_HealingFX.Show(false);

                if(m_WorkerBee != null)
                {
                    if ((m_WorkerBee as WorkerBee).isInfected)
                    {
                        (m_WorkerBee as WorkerBee).HealInstantly();
                    }
                }
            }
            catch (Exception arg)
            {
                ExceptionHandler.HandleException(arg);
            }
        }

        private void HandleInfectionHealingStarted()
        {
            try
            {
                if (m_WorkerBee != null)
                {
                    if ((m_WorkerBee as WorkerBee).isInfected)
                    {
                        m_HealingFX.Show(true);
                    }
                }
            }
            catch (Exception arg)
            {
                ExceptionHandler.HandleException(arg);
            }
        }

        public bool isActive
        {
            get {
                if (m_AIController != null)
                {
                    return (m_StatusIconInstance == null) ? true : false;
                }
                else
                {
                    return true;
                }
            }
        }

        //*** Override parent's setter so that the tower's position is set immediately
        public override AxialCoords coords
        {
            set
            {
                // Get the Level and hence the HexGrid
                Level level = Level.Instance();
                if (level == null)
                {
                    level = FindObjectOfType<Level>();
                }

                // Set the coordinate
                m_Coords = value;

                // Set the hex grid block flag
                level.GetHexGrid().AddBlockFlags(m_Coords, BlockFlags.BLOCKED_BY_BUILDING);

                // Translate to position
                transform.position = level.GetHexGrid().ConvertAxialCoordsToWorldCoords(m_Coords);
            }
            get { return m_Coords; }
        }

        public bool isMounted
        {
            get { return (m_WorkerBee != null); }
        }

        public MobileUnit workerBee
        {
            get { return m_WorkerBee; }
        }

        public bool hasEnoughNectar
        {
            get { return m_HasEnoughNectar; }
            set
            {
                m_HasEnoughNectar = value;

                if (m_HasEnoughNectar)
                {
                    StopNectarShortage();   
                }
                else
                {
                    StartNectarShortage();
                }
            }
        }

        public RangeOfInfluenceVisController rangeOfInfluenceVisController
        {
            get { return m_ROIVisInstance; }
        }
        
        /// <summary>
        /// Returns the transform of the turret
        /// </summary>
        public Transform turret {
            get { return m_Turret; }
        }

    }
}
