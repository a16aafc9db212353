/*
 * Drives one worker bee's reactions to enemies, caging, infection and level events on top of the
 * MobileUnit base. While the bee is not invincible, OnTriggerStay inspects each overlapping enemy
 * collider. An infested-bee enemy infects the bee, and any other enemy on the same hex cages it,
 * unless a registered building shares that hex or the level is the first. PutInCage hides the bee,
 * disables its collider and moves its AI into a caged state; ReleaseFromCage reverses this and
 * starts a timed invincibility window. Infection and healing flags follow Level's static events,
 * which OnEnabled subscribes to and OnDisabled removes along with the pooled cage.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.SFX;
using DorneBex.BaF.UnityServices;
using DorneBex.Utils.ObjectPooling;
using DorneBex.Utils;

namespace DorneBex.BaF.Units{
  /// <summary>
  /// The worker bee class.
  /// </summary>
  public class WorkerBee : MobileUnit
  {
    #region Delegates

    /// <summary>
    /// Signature for OnBeeInCage; the argument is the bee that has just been caged.
    /// </summary>
    public delegate void DelegateBeeInCage(WorkerBee in_Bee);

    #endregion

    // Editor set
    [SerializeField] private UnityEngine.Transform  m_InvincibilityEffect = null;
    /// <summary>
    /// Spawned from the object pool as the cage and parented to the bee, so the cage moves with it;
    /// returned to the pool on release or disable.
    /// </summary>
    [SerializeField] private Transform              m_CagePrefab          = null;
    /// <summary>
    /// Seconds PostHitInvincibility keeps the bee invincible after release; during that time
    /// OnTriggerStay ignores every enemy.
    /// </summary>
    [SerializeField] private float                  m_PostHitInvinciblityDuration = 1.0f;
    [SerializeField] private ParticleSystem         m_SpawnFX = null;

    // Runtime set
    private Transform         m_CageInstance        = null;
    /// <summary>
    /// Set only by PostHitInvincibility and reset in OnEnabled; while true, OnTriggerStay does
    /// nothing at all.
    /// </summary>
    private bool              m_IsInvincible        = false;
    private Infection         m_InfectionFX         = null;
    private InfectionHealing  m_HealingFX           = null;
    /// <summary>
    /// The infection flags work as a small state machine: Infect needs both false, StartHealing
    /// needs m_IsInfected, and HealInstantly clears both.
    /// </summary>
    private bool              m_IsInfected          = false;
    private bool              m_IsHealing           = false;
    private GameObject        m_HealEffectInstance  = null;

    // Sounds
    bool m_PlayCageSounds = false;

    #region Events

    /// <summary>
    /// Static, so one subscription hears about every caged bee; PutInCage raises it before the cage
    /// is spawned.
    /// </summary>
    public static event WorkerBee.DelegateBeeInCage OnBeeInCage;

    #endregion

    #region Event Handling

    /// <summary>
    /// Unity calls this on every physics step while another collider overlaps, so the checks repeat
    /// for as long as an enemy stays on the bee.
    /// </summary>
    void OnTriggerStay(Collider in_Collider)
    {
      // ignore if invincible
      if(!m_IsInvincible)
      {
        // just to be safe
        if(in_Collider != null && in_Collider.gameObject != null)
        {
          // check for a EnemyUnit hit
          if(in_Collider.gameObject.layer == LayerMask.NameToLayer("EnemyUnit") || in_Collider.gameObject.layer == LayerMask.NameToLayer("EnemyUnitCloaked"))
          {
            // don't consider a bee to be in a cage hit if the enemy unit is staying on top of a beehive
            {
              List<Building> allBuildings;
              UnitManager.Instance().GetRegisteredBuildings(out allBuildings);

              // A bee on the same hex as any registered building is exempt from both infection and
              // caging, since the method returns before either check.
              foreach (var building in allBuildings)
              {
                if (building.coords == this.coords)
                {
                  return;
                }
              }
            }

            // the enemy unit is an infested bee, so force infection
            if(in_Collider.GetComponent<EnemyUnitData>().unitType == UnitManager.UnitType.Enemy_InfestedBee)
            {
              // Infect guards itself with its flags, so the repeated trigger calls apply the
              // infection only once.
              this.Infect();
            }
            // otherwise the worker bee is put in a cage
            else if(!isCaged && unitData.unitType == UnitManager.UnitType.WorkerBee)
            {
              MobileUnit incomingMobileUnit = in_Collider.GetComponent<MobileUnit>();
              // Caging needs the enemy to have a MobileUnit on the bee's exact axial coordinates,
              // and never happens in level 1.
              if(incomingMobileUnit != null && Level.Instance().CurrentLevelFile.levelNumber > 1 && incomingMobileUnit.coords == this.coords)
              {
                PutInCage(in_Collider.transform);
              }
            }
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Plays the hit and caged sounds together in one frame when m_PlayCageSounds is set, then
    /// clears the flag so they do not repeat.
    /// </summary>
    private void Update()
    {
      //in this way the sound played from the worker bee caged will sound togheter
      //with the hit sound only if the two effects are simultaneous
      if(m_PlayCageSounds)
      {
        AudioManager.PlaySound(SoundType.Game_BeeHit, transform.position);
        AudioManager.PlaySound(SoundType.Game_BeeCaged, transform.position);
        m_PlayCageSounds = false;
      }
    }

    #region Unit

    /// <summary>
    /// After the spawn burst, a new bee is infected at once if the level is infected and healing
    /// has not begun.
    /// </summary>
    protected override void OnStart()
    {
      base.OnStart();

      // at its birth the bee sprout a bunch of leaves around
      m_SpawnFX.Emit(50);
    
      if(Level.Instance().IsInfected() && !Level.Instance().IsHealing())
      {
        Infect();
      }

    }

    /// <summary>
    /// Each handler is removed before it is added, so re-enabling a pooled bee never registers it
    /// twice; invincibility is reset because disabling stops the coroutine that would clear it.
    /// </summary>
    protected override void OnEnabled()
    {
      base.OnEnabled();

      Level.OnLevelCompleted -= OnLevelCompleted;
      Level.OnLevelCompleted += OnLevelCompleted;

      m_InfectionFX = GetComponent<Infection>();
      m_HealingFX = GetComponent<InfectionHealing>();
      
      m_IsInvincible = false;
      m_InvincibilityEffect.gameObject.SetActive(false);

      Level.OnInfectionHealingStarted -= HandleInfectionHealingStarted;
      Level.OnInfectionHealingStarted += HandleInfectionHealingStarted;

      Level.OnInfectionHealingEnded -= HandleInfectionHealingEnded;
      Level.OnInfectionHealingEnded += HandleInfectionHealingEnded;
    }

    /// <summary>
    /// Releasing the pooled cage and clearing the reference makes isCaged false when this bee is
    /// reused.
    /// </summary>
    protected override void OnDisabled()
    {
      base.OnDisabled();
      Level.OnLevelCompleted -= OnLevelCompleted;

      // very important to release created child objects
      if(m_CageInstance != null)
      {
        ObjectPool.Despawn(m_CageInstance.gameObject);
        m_CageInstance = null;
      }

      if(m_HealEffectInstance != null)
      {
        FXManager.DestroyFXInstance(m_HealEffectInstance);
      }

      Level.OnInfectionHealingStarted -= HandleInfectionHealingStarted;
      Level.OnInfectionHealingEnded -= HandleInfectionHealingEnded;
    }
    #endregion

    #region Caged
    /// <summary>
    /// Puts a worker bee in a cage created from an enemy that has hit it.
    /// </summary>
    /// <param name="in_EnemyTransform">The enemy that placed the bee in a cage.</param>
    public void PutInCage(Transform in_EnemyTransform)
    {
      // for now we can assume CageInstance must always be null before being able to place another bee
      if(m_CageInstance == null && m_AIController != null)
      {
        // Recomputes m_Coords from the current world position, so the tile lookup and the cage use
        // where the bee actually stands.
        HexGrid hexGrid = Level.Instance().GetHexGrid();
        m_Coords = hexGrid.ConvertWorldCoordsToAxialCoords(transform.position);

        HexTile hexTile =  hexGrid.GetHexTile(m_Coords);
        //make sure bee is not standing on a tower
        if(hexTile != null && hexTile.hexTileType == HexTile.TileType.Tower) 
        {
          //move bee to an adjacent meadow tile in range of the enemy
          List<HexTile> hexTileRingList = hexGrid.GetHexTileRing(m_Coords, 1);
          // Keeps only ring-1 neighbours of ground types Meadow, Desert, PollutedDesert or Field
          // as places to move the bee off the tower.
          List<HexTile> hexTileRingListTemp = new List<HexTile>();
          foreach (HexTile hexTileTemp in hexTileRingList)
          {
            switch (hexTileTemp.hexTileType)
            {
              case HexTile.TileType.Meadow:
              case HexTile.TileType.Desert:
              case HexTile.TileType.PollutedDesert:
              case HexTile.TileType.Field:
                hexTileRingListTemp.Add(hexTileTemp);
                break;
            }
          }
          // Chooses the kept neighbour nearest the enemy; for distances 2.0, 1.5 and 3.1 it picks
          // index 1. If no neighbour qualifies, closestIndex stays -1 and the bee stays on the
          // tower tile.
          float closestHexTileDist = float.MaxValue;
          int closestIndex = -1;
          for(int a = 0; a < hexTileRingListTemp.Count; a++)
          {
            HexTile hext = hexTileRingListTemp[a];
            float dist = Vector3.Distance(hext.transform.position, in_EnemyTransform.position);
            
            if(dist < closestHexTileDist)
            {
              closestIndex = a;
              closestHexTileDist = dist;
            }
          }

          if(closestIndex >= 0)
          {
            HexTile closestHexTile = hexTileRingListTemp[closestIndex];
            transform.position = closestHexTile.transform.position;
          }
        }

        // Copying the event to a local first means a subscriber removed between the null check and
        // the call cannot cause a null invocation.
        var handler = OnBeeInCage;
        if(handler != null)
        {
          handler(this);
        }

        // The analytics event carries the level as "Level_" plus its number, for example
        // "Level_3".
        var paramSet = new System.Collections.Generic.Dictionary<string, object>();
        paramSet.Add(UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + (Level.Instance()).CurrentLevelFile.levelNumber);
        UnityAnalyticsIntegration.CustomEvent(UnityAnalyticsIntegration.EVENT_WORKER_BEE_CAPTURED, paramSet);

        // The cage is placed at the bee's x and z but at height 0, with the bee as parent.
        m_CageInstance = ObjectPool.Spawn<Transform>(m_CagePrefab, transform, new Vector3(transform.position.x, 0, transform.position.z), new Quaternion());

        // hide the bee
        m_RendererRoot.transform.localScale = Vector3.zero;

        // turn off collider, so no other enemies can take this bee
        GetComponent<Collider>().enabled = false;

        // put the bee in the cage, basically treating it as "dead"
        m_AIController.ExecuteTaskCommand(new SetStateTaskCommand<WorkerCagedState>());
        m_AIController.isIdle = true;

        AudioManager.PlaySound(SoundType.Game_BeeHit, transform.position);
        AudioManager.PlaySound(SoundType.Game_BeeCaged, transform.position);
      }
    }

    /// <summary>
    /// Releases a bee from its cage.
    /// </summary>
    public void ReleaseFromCage()
    {
      // Does nothing unless the bee is currently caged and has an AI controller.
      if(m_CageInstance != null && m_AIController != null)
      {
        // destroy the cage
        ObjectPool.Despawn(m_CageInstance.gameObject);
        m_CageInstance = null;

        // show the bee
        m_RendererRoot.transform.localScale = Vector3.one;

        // turn back on collider
        GetComponent<Collider>().enabled = true;

        // talk back to the Ai controller to inform it is alive again
        m_AIController.ExecuteTaskCommand(new StopCurrentTaskCommand());
        m_AIController.isIdle = false;

        // The invincibility window keeps an enemy that still overlaps the freed bee from caging it
        // again at once.
        StartCoroutine(PostHitInvincibility());

        AudioManager.PlaySound(SoundType.Game_BeeCageFreed, transform.position);
      }
    }

    /// <summary>
    /// Sets invincibility and shows its effect, waits m_PostHitInvinciblityDuration seconds (1 by
    /// default), then clears both.
    /// </summary>
    private IEnumerator PostHitInvincibility()
    {
      m_IsInvincible = true;
      m_InvincibilityEffect.gameObject.SetActive(true);

      yield return new WaitForSeconds(m_PostHitInvinciblityDuration);

      m_IsInvincible = false;
      m_InvincibilityEffect.gameObject.SetActive(false);
    }
    #endregion

    #region Infection
    /// <summary>
    /// Infects the bee.
    /// </summary>
    private void Infect()
    {
      // Ignored while the bee is already infected or healing, so the slowdown and effect are
      // applied once.
      if(!m_IsInfected && !m_IsHealing)
      {
        m_IsInfected = true;

        // The slow factor comes from the infested-bee enemy's SlowDownFactor attribute;
        // HealInstantly undoes it with SlowDown(1.0f).
        SlowDown(GameParams.unitDB.GetEnemyUnitData(UnitManager.UnitType.Enemy_InfestedBee).GetCustomAttribute(CustomAttribute.AttributeType.SlowDownFactor).floatValue);

        m_InfectionFX.Show(true);

        // trigger voice and sound effect
        AudioManager.PlaySound(SoundType.Game_BeeInfected, transform.position);
      }
    }

    /// <summary>
    /// Lets the bee be healed without the healing process.
    /// </summary>
    public void HealInstantly()
    {
      // we can reset right away
      m_IsInfected = false;
      // Clears both flags, hides both effects and restores speed without checking the current
      // state; HandleInfectionHealingEnded calls it only for bees that are healing.
      m_IsHealing = false;

      m_HealingFX.Show(false);
      m_InfectionFX.Show(false);

      SlowDown(1.0f);
    }

    /// <summary>
    /// Starts the healing process.
    /// </summary>
    public void StartHealing()
    {
      // Only infected bees start healing, and they stay infected until HandleInfectionHealingEnded
      // heals them.
      if(m_IsInfected)
      {
        m_HealingFX.Show(true);

        m_IsHealing = true;
      }
    }

    public bool isCaged{
      get{
        // Derived from the cage instance, so it turns false as soon as ReleaseFromCage or
        // OnDisabled despawns the cage.
        return m_CageInstance != null;
      }
    }

    public bool isInfected
    {
      get{
        return m_IsInfected;
      }
    }

    public bool isHealing
    {
      get{
        return m_IsHealing;
      }
    }
    #endregion
    
    #region Hive
    /// <summary>
    /// Syncs bee and level on arrival: an infected, non-healing level infects the bee, while an
    /// infected bee in a clean, non-healing level marks the level infected. Exceptions are logged
    /// rather than thrown.
    /// </summary>
    public void OnHiveArrived()
    {
      try
      {
        // bees have been released, now let's see how healthy they are
        if(Level.Instance().IsInfected() && !Level.Instance().IsHealing())
        {
          // just to be sure let's call the infect again, it may be that the bee was swaped out from somewhere before hitting any infected bee
          Infect();            
        }
        // only the worker bees that has already have the infected attribute to true but do not go into the healing process.
        else if(m_IsInfected && !Level.Instance().IsHealing() && !Level.Instance().IsInfected())
        {
          // might be that the bee has touch a bug while outside of the hive or there is some other logic that bypass the healing process
          Level.Instance().SetInfected(true);
        }
      }
      catch (System.Exception e)
      {
        // log it
        ExceptionHandler.HandleException(e);
      }
    }
    #endregion

    #region Event Handling
    private void OnLevelCompleted()
    {
      try 
      { 
        // Exceptions are logged here so that one failing bee does not stop the remaining
        // OnLevelCompleted subscribers from being invoked.
        m_AIController.ExecuteTaskCommand(new SetStateTaskCommand<WinState>());
      }
      catch (System.Exception e) 
      {
        // log it
        ExceptionHandler.HandleException(e);
      }
    }

    private void HandleInfectionHealingEnded(){
      try 
      { 
        // Only bees in the healing state are healed and play the healed sound.
        if(m_IsHealing)
        {
          HealInstantly();

          AudioManager.PlaySound(SoundType.Game_BeeHealed, transform.position);
        }
      }
      catch (System.Exception e) 
      {
        // log it
        ExceptionHandler.HandleException(e);
      }
    }

    private void HandleInfectionHealingStarted()
    {
      try 
      { 
        StartHealing();
      }
      catch (System.Exception e) 
      {
        // log it
        ExceptionHandler.HandleException(e);
      }
    }
    #endregion
  }
}
