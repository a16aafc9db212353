/*
 * Spawns the enemy units of each wave assigned to this spawn point and keeps a path from its spawn
 * tile to the hive. Every path tile is marked BLOCKED_BY_PATH on the hex grid, and the path is
 * drawn by one HexTilePath instance that all spawners share. GenerateID gives each spawner the
 * number that WaveConfig sub-waves name in spawnPoint. StartSpawning runs a coroutine over those
 * sub-waves. OnWaveSpawned fires once per StartSpawning call, whether the wave is skipped,
 * finished or stopped. The drawn path is switched off once no wave is running and none of this
 * spawner's units are alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using DorneBex.Utils.PathFinding;

namespace DorneBex.BaF.Game
{
public class EnemySpawner : MonoBehaviour
{
	public delegate void DelegateUnitSpawned(MobileUnit in_SpawnedUnit, EnemySpawner in_SpawnPoint);
	public delegate void DelegateWaveSpawned(EnemySpawner in_EnemySpawner);
	public delegate void DelegateSpawnerDisabled();
	public event DelegateUnitSpawned OnUnitSpawned;
	public event DelegateWaveSpawned OnWaveSpawned;
	public event DelegateSpawnerDisabled OnSpawnerDisabled;

	[SerializeField] HexTilePath m_HexTilePath;
	
	List<EnemyMobileUnit> m_SpawnedUnits = new List<EnemyMobileUnit>();
	static HexTilePath s_HexTilePathInstance = null;
	List<Tile> m_Path;
	List<Tile> m_InitialPath;
	AxialCoords m_SpawnCoords = AxialCoords.zero;
	float m_CurrentSpawnInterval;
	WaveConfig m_SpawnConfig;
	int m_ID;
	bool m_IsSpawnPointDisabled;
	static int s_SpawnPointCounter;

	Animator m_Animator;

	void Awake()
	{

	}

	// Called before the first call Update
	void Start () 
	{
		m_Animator = GetComponentInChildren<Animator>();
		// Zero coords mean nothing set them before Start, so they are taken from the object's
		// position. A path is only generated if none was assigned yet.
		if(m_SpawnCoords == AxialCoords.zero)
		{
			SetSpawnCoords(Level.Instance().GetHexGrid().ConvertWorldCoordsToAxialCoords(transform.position), m_Path == null);	
		}
		else
		{
			// Coords were set earlier, so the object is snapped onto that tile.
			transform.position = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(m_SpawnCoords);
		}

		SetPathEnemyActive(false);
	}
	
	void OnEnable()
	{
		UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
		UnitManager.OnBuildingRegistered += OnBuildingRegistered;
		UnitManager.OnBuildingDeregistered -= OnBuildingDeregistered;
		UnitManager.OnBuildingDeregistered += OnBuildingDeregistered;
		
		GestureManager.OnGestureDetected -= OnGestureDetected;
		GestureManager.OnGestureDetected += OnGestureDetected;
	}

	void OnDisable()
	{
		UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
		UnitManager.OnBuildingDeregistered -= OnBuildingDeregistered;
		
		GestureManager.OnGestureDetected -= OnGestureDetected;

		// This resets the counter shared by all spawners, so after a disable the next GenerateID
		// call anywhere returns 1 again.
		s_SpawnPointCounter = 0;
	}

	public void GenerateID()
	{
		// Pre-increment makes the first ID 1, so a sub-wave with spawnPoint 0 matches no spawner
		// that has called GenerateID.
		m_ID = ++s_SpawnPointCounter;
	}

	public void StartSpawning(WaveConfig in_WaveConfig)
	{
		bool waveIsForThisSpawnPoint = false;

		for(int i = 0; i < in_WaveConfig.subWaves.Length; i++)
		{
			// OR-ing over all sub-waves makes the wave count for this spawner if at least one
			// sub-wave names its ID.
			waveIsForThisSpawnPoint |= (in_WaveConfig.subWaves[i].spawnPoint == m_ID);
		}

		if(!waveIsForThisSpawnPoint || m_IsSpawnPointDisabled) 
		{
			// The event is still raised when skipping, so listeners get one completion per spawner
			// for every wave.
			if(OnWaveSpawned != null)
			{
				OnWaveSpawned(this);
			}

			return;
		}

		m_SpawnConfig = in_WaveConfig;

		SetPathEnemyActive(true);

		StartCoroutine(SpawnRoutine(in_WaveConfig));
	}

	IEnumerator SpawnRoutine(WaveConfig in_WaveConfig)
	{

		m_Animator.SetBool("Spawning", true);
		for(int subWave = 0; subWave < in_WaveConfig.subWaves.Count(); subWave++)
		{
			if(in_WaveConfig.subWaves[subWave].spawnPoint != m_ID)
			{
				continue;
			}

			// Each matching sub-wave waits its own delay first. Sub-waves run one after another,
			// so later delays add on top of earlier ones.
			yield return new WaitForSeconds(in_WaveConfig.subWaves[subWave].delay);
			int spawnedEnemys = 0;

			while(spawnedEnemys < in_WaveConfig.subWaves[subWave].amount)
			{
				SpawnEnemyUnit(in_WaveConfig.subWaves[subWave].unitType, in_WaveConfig.subWaves[subWave].strengh);
				// Waits come only between units. For example, amount 3 with spawnInterval 2 spawns
				// at 0, 2 and 4 seconds after the delay, with no wait after the last unit.
				if(spawnedEnemys < in_WaveConfig.subWaves[subWave].amount - 1)
				{
					yield return new WaitForSeconds(in_WaveConfig.subWaves[subWave].spawnInterval);
				}
				spawnedEnemys++;
			}
		}

		if(OnWaveSpawned != null)
		{
			OnWaveSpawned(this);
		}
		m_Animator.SetBool("Spawning" ,false);
		// A null config marks the wave as done. OnUnitDestroyed checks this together with the live
		// unit count before hiding the path.
		m_SpawnConfig = null;
	}


	public bool IsSpawnerDisabled
	{
		get{ return m_IsSpawnPointDisabled; }
	}
	
	public void StopSpawning()
	{
		m_SpawnConfig = null;
		SetPathEnemyActive(false);
		// Stopping the coroutine skips its own OnWaveSpawned, which is why the event is raised
		// below instead.
		StopAllCoroutines();
		// The animator is only fetched in Start, so this can run before it is set.
		if(m_Animator != null)
		{
			m_Animator.SetBool("Spawning", false);
		}

		if(OnWaveSpawned != null)
		{
			OnWaveSpawned(this);
		}
	}


	void SetPathEnemyActive(bool in_Value)
	{
		// This needs GenerateHexTilePath to have run on some spawner first, because the shared
		// instance is created there.
		s_HexTilePathInstance.SetPathActive(this, in_Value);
	}

	public int ID
	{
		get{ return m_ID; }
	}

	public void SetSpawnCoords(AxialCoords in_Coords, bool in_GeneratePath) 
	{ 
		m_SpawnCoords = in_Coords;

		// Paths are only generated in play mode, since generation reads Level and BeeHive.
		if(Application.isPlaying && in_GeneratePath)
		{
			UpdateGeneratedPath();
		}
	}

	public AxialCoords GetSpawnCoords() { return m_SpawnCoords; }

	public List<Tile> GetPath() { return s_HexTilePathInstance.GetPath(this); }
	public List<AxialCoords> GetPathCoords() { return s_HexTilePathInstance.GetPathCoords(this); }


	/// <summary>
	/// The path must hold at least two tiles, because index 1 is used for facing. In edit mode the
	/// grid is found by its "HexGrid" tag instead of through Level.
	/// </summary>
	public void SetPath(List<Tile> in_Path) 
	{ 
		if(in_Path != null)
		{
			HexGrid grid = null;
			if(Application.isPlaying)
			{
				grid = Level.Instance().GetHexGrid();
				var lookatPos = grid.ConvertOffsetCoordsToWorldCoords(new OffsetCoords(in_Path[1].X, in_Path[1].Y)) - grid.ConvertAxialCoordsToWorldCoords(m_SpawnCoords);
				
				transform.rotation = Quaternion.LookRotation(lookatPos);
			}
			else
			{
				grid = GameObject.FindGameObjectWithTag("HexGrid").GetComponent<HexGrid>();
			}
			

			if(m_Path != null)
			{
				for(int i = 0; i < m_Path.Count; i++)
				{
					// The old path's flags are cleared before the new path is flagged, so tiles
					// left off the new path become free again.
					grid.RemoveBlockFlags(m_Path[i].Location, BlockFlags.BLOCKED_BY_PATH);
				}
			}
			
			if(m_InitialPath == null)
			{
				m_InitialPath = in_Path; // first path is stored as the intial path.
			}

			m_Path = in_Path;

			for(int i = 0; i < m_Path.Count; i++)
			{
				grid.AddBlockFlags(m_Path[i].Location, BlockFlags.BLOCKED_BY_PATH);
			}

			if(m_Path != null)
			{
				GenerateHexTilePath();

				for(int i = 0; i < m_Path.Count; i++)
				{
					if(Level.Instance() != null)
					{
						Level.Instance().GetHexGrid().AddBlockFlags(m_Path[i].Location, BlockFlags.BLOCKED_BY_PATH);
					}
				}
			}

			// Update spawned mobs paths
			for(int i = 0; i < m_SpawnedUnits.Count; i++)
			{
				// Units that are already alive switch to the new route.
				m_SpawnedUnits[i].movementController.SetPath(m_Path);
			}

		}
	}

	public void SpawnEnemyUnit(DorneBex.BaF.Units.UnitManager.UnitType in_UnitType, Level.Strengh in_Strength) 
	{
		var newEnemy = UnitManager.Instance().CreateEnemyUnit(in_UnitType) as EnemyMobileUnit;
		// Units start on the second path tile, converting its offset coords to axial.
		newEnemy.coords = AxialCoords.FromOffsetCoords(new OffsetCoords(m_Path[1].X, m_Path[1].Y));
		(newEnemy.unitData as EnemyUnitData).SetStrengh(in_Strength);

		// Removing before adding keeps one subscription even if the unit was already hooked up.
		newEnemy.OnUnitDestroyed -= OnUnitDestroyed;
		newEnemy.OnUnitDestroyed += OnUnitDestroyed;
		newEnemy.movementController.SetPath(m_Path);
		m_SpawnedUnits.Add(newEnemy);
	
		if(OnUnitSpawned != null)
		{
			OnUnitSpawned(newEnemy, this);
		}
	}

	void UpdateGeneratedPath() 
	{
		// The mask covers terrain, building and hive but not BLOCKED_BY_PATH, so a new path may
		// run over tiles that the current path already flags.
		var path = Level.Instance().GetHexGrid().GetPath(m_SpawnCoords, BeeHive.Instance().coords, BlockFlags.ENEMY_BLOCKFLAGS);

		if(path != null) // if path == null this means the mobile units have stopped moving
		{
			if(m_Path != null)
			{
				for(int i = 0; i < m_Path.Count; i++)
				{
					Level.Instance().GetHexGrid().RemoveBlockFlags(m_Path[i].Location, BlockFlags.BLOCKED_BY_PATH);
				}
			}
			
			m_Path = path;

			for(int i = 0; i < m_Path.Count; i++)
			{
				Level.Instance().GetHexGrid().AddBlockFlags(m_Path[i].Location, BlockFlags.BLOCKED_BY_PATH);
			}

			GenerateHexTilePath();
		}
	}


	public void GenerateHexTilePath() 
	{
		if(s_HexTilePathInstance == null)
		{
			// The first spawner to build a path creates the shared instance from its own
			// m_HexTilePath prefab. Every later spawner reuses it.
			s_HexTilePathInstance = Instantiate(m_HexTilePath).GetComponent<HexTilePath>();
		}

		// The drawn path is keyed by this spawner, so each spawner keeps its own route in the
		// shared instance.
		s_HexTilePathInstance.BuildHexTileWay(this, m_Path);
	}



	public void HandleEnemyBuildingDestroyed(EnemyBuilding in_Building)
	{
		// StopSpawning raises OnWaveSpawned before OnSpawnerDisabled. The flag set afterwards
		// makes later StartSpawning calls skip this spawner.
		StopSpawning();

		if(OnSpawnerDisabled != null)
		{
			OnSpawnerDisabled();
		}

		m_IsSpawnPointDisabled = true;
	}

	void OnUnitDestroyed(Unit in_Unit)
	{
		try
		{
			in_Unit.OnUnitDestroyed -= OnUnitDestroyed;
			m_SpawnedUnits.Remove((EnemyMobileUnit)in_Unit);

			SpawnOnDeath spawnOnDeath = in_Unit.GetComponent<SpawnOnDeath>();
			if(spawnOnDeath != null)
			{
				// A unit created on death is tracked and announced like a normally spawned one, so
				// the path stays visible until it dies too.
				EnemyMobileUnit spawnedUnit = spawnOnDeath.HandleUnitDestroyed(in_Unit);
				m_SpawnedUnits.Add(spawnedUnit);
				spawnedUnit.OnUnitDestroyed += OnUnitDestroyed;

				if (OnUnitSpawned != null)
				{
					OnUnitSpawned(spawnedUnit, this);
				}
			}
			
			if (m_SpawnConfig == null && m_SpawnedUnits.Count == 0)
			{
				SetPathEnemyActive(false);
			}
		}
		catch (System.Exception e)
		{
			ExceptionHandler.HandleException (e);
		}
	}

	void OnUnitArrivedAtHive()
	{
		try
		{

		}
		catch (System.Exception e)
		{
			ExceptionHandler.HandleException (e);
		}
	}

	void OnBuildingRegistered(Building in_Building)
	{
		try
		{
		}
		catch (System.Exception e)
		{
			ExceptionHandler.HandleException (e);
		}
	}
	
	void OnBuildingDeregistered(Building in_Building)
	{
		try
		{
		}
		catch (System.Exception e)
		{
			ExceptionHandler.HandleException (e);
		}
	}

	void OnGestureDetected(Gesture in_Gesture)
	{
		try
		{
		}
		catch (System.Exception e)
		{
			ExceptionHandler.HandleException (e);
		}
	}
}
}
