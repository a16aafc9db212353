/*
 * Turns a press-and-hold on this unit, followed by a drag, into a move order. OnEnable, OnDisable
 * and Update forward to virtual hooks, and OnUpdated runs a per-frame state machine. That machine
 * detects a long touch on this object through m_ActivationLayer and then enables targeting. While
 * the button stays down, UpdateTargeting raycasts under the finger, records a hex tile, tower,
 * hive or cage in m_TargetType, and previews it with an arc and markers. On release, Execute
 * validates that target through ScriptSequenceManager and sends a task command to the unit's
 * AIController, and EndTargeting clears the state.
 */
using System;
using UnityEngine;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.BaF.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.ScriptSequence;

namespace DorneBex.BaF.Units
{
	public class TouchControlBase : MonoBehaviour
	{
	    //-------------- Constants ---------------//
		public static readonly float ACTIVATION_TIME = 0.1f;

		//-------------- Data --------------------//
		[SerializeField]
		protected ArcRenderer m_ArcRenderer;
		
		/// <summary>
		/// OnEnabled replaces this with a child named Marker or an instantiated copy, so later code
		/// only touches the instance.
		/// </summary>
		[SerializeField]
		private Transform m_Marker;	
		
		/// <summary>
		/// Created from m_ArcRenderer on the first enable and kept as a child; OnDisabled only
		/// deactivates it, and the next enable reuses it.
		/// </summary>
		protected ArcRenderer m_ArcRendererInstance;
		
		/// <summary>
		/// Read from m_Unit on every access, so m_Unit must be assigned before any touch is
		/// handled; it chooses between the MoveMarkedBee and MoveBee checks.
		/// </summary>
		protected bool m_IsMarked
		{
			get { return m_Unit.GetComponent<WorkerBeeSkinManager>().isMarked; }
		}
		
		protected TargetType m_TargetType;
		
		/// <summary>
		/// True while waiting for a new press; cleared once a permitted press is examined and set
		/// again on release, so each press is examined once.
		/// </summary>
		protected bool m_FirstTouch = true;
		
		protected bool m_ControlsEnabled = true;
		
		protected AxialCoords m_CurrentCoords;
		protected Transform m_CurrentCage;
		protected Tower m_CurrentTower;
		protected bool m_TargetingEnabled;
		/// <summary>
		/// Set by StartTargeting once a swipe begins. Until then m_TargetType stays None, so
		/// releasing without dragging reaches Execute's None case and plays the fail sound.
		/// </summary>
		protected bool m_TargetingUpdateEnabled;
		protected WorkerBeeVoice m_Voice;
		protected MobileUnit m_Unit;
		protected HexGrid m_HexGrid;
		
		/// <summary>
		/// Measured in inches; multiplied by Screen.dpi to shift the targeting ray up the screen.
		/// </summary>
		private float m_VerticalTouchOffset;
		/// <summary>
		/// Survives into the next frame only through the early return after detection; every other
		/// path through OnUpdated clears it at the end.
		/// </summary>
		protected bool m_LongTouchDetected;
		protected bool m_TouchHit;
		protected float m_LongTouchTimer;
		protected Vector2 m_StartTouchPosition;
		
		protected RaycastHit m_RaycastHit = new RaycastHit();
		/// <summary>
		/// -1 means no layer has been set, which keeps OnUpdated idle; SetActivationLayer never
		/// produces -1.
		/// </summary>
		protected int m_ActivationLayer = -1;
		
      void OnEnable()
      {
			OnEnabled();
		}
		void OnDisable()
		{
			OnDisabled();
		}
		void Update()
		{
			OnUpdated();
		}	
		
		protected virtual void OnEnabled()
		{
			//hook up arc renderer
			if (m_ArcRendererInstance == null)
			{
				m_ArcRendererInstance = Instantiate(m_ArcRenderer);
				m_ArcRendererInstance.transform.parent = this.transform;
				m_ArcRendererInstance.transform.localPosition = Vector3.zero;
			}
			m_ArcRendererInstance.gameObject.SetActive(true);
			
			if (Level.Instance() != null)
				m_HexGrid = Level.Instance().GetHexGrid();
			
			m_Voice = GetComponent<WorkerBeeVoice>();
			
			var child = transform.FindChild("Marker");
			
			if (child == null)
			{
				// Instantiated copies carry Unity's (Clone) suffix, so once m_Marker points at the
				// copy, later enables do not copy it again.
				if (!m_Marker.name.Contains("Clone"))	
				{
					m_Marker = Instantiate(m_Marker);
					m_Marker.SetParent(transform);
					m_Marker.localPosition = Vector3.zero;
					m_Marker.rotation = Quaternion.identity;
					m_Marker.localScale = Vector3.one;
				}
			}
			else
			{
				m_Marker = child;
			}
			
			ShowMarker(false);
		}
		
		protected virtual void OnDisabled()
		{
			m_TargetingEnabled = false;
			ShowMarker (false);
			if (m_ArcRendererInstance != null)
			{
				m_ArcRendererInstance.gameObject.SetActive(false);
			}
		}
		
		protected virtual void StartTargeting()
		{
			m_TargetType = TargetType.None;
			m_CurrentCoords = AxialCoords.zero;			
			m_CurrentCage = null;
			m_CurrentTower = null;
			m_TargetingUpdateEnabled = true;
			// Suppresses camera input so the drag steers the target instead of panning the view.
			GameCam.Instance().DisableInputTemporarily();
			GUIManager.Instance().CloseHexMenu();
		}
		
		protected virtual void EndTargeting()
		{
			m_TargetType = TargetType.None;
			m_CurrentCoords = AxialCoords.zero;			
			m_CurrentCage = null;
			m_CurrentTower = null;
			// m_TargetingUpdateEnabled is left true here; it is cleared when the next long touch
			// activates targeting.
			m_TargetingEnabled = false;	
			ShowMarker (false);
            Level.Instance().HideTileMarker();
            Level.Instance().HideMarker();
		}
		
		protected virtual void UpdateTargeting()
		{
			if (m_TargetingUpdateEnabled)
			{
				var data = new InteractionData();
				
				// The target is rebuilt every frame, so Execute acts on whatever lay under the
				// finger on the last held frame.
				m_TargetType = TargetType.None;
				m_CurrentCoords = AxialCoords.zero;			
				m_CurrentTower = null;
				m_CurrentCage = null;
				
				var vectorToCollisionPoint = Vector3.zero;
				var color = m_ArcRendererInstance.highlightColor;
				
				int hexTileLayerMask = 1 << LayerMask.NameToLayer("Ground");
				int towerLayerMask = 1 << LayerMask.NameToLayer("Building");
				int hiveLayerMask = 1 << LayerMask.NameToLayer("Hive");
				int cageLayerMask = 1 << LayerMask.NameToLayer("Cage");          

				// Example: at 320 dpi, an offset of 0.25 moves the ray 80 pixels up.
				var touchOffset = Screen.dpi * m_VerticalTouchOffset;
				
				
				var touchPos = GestureManager.Instance().GetTouchPosition() + Vector2.up * touchOffset;
				GestureManager.Instance().GetTouchRaycastData(touchPos, ref m_RaycastHit, hexTileLayerMask | towerLayerMask | hiveLayerMask | cageLayerMask, true);
												
				if (m_RaycastHit.collider != null)
				{
					// Flattened to y = 0 and shifted by the grid origin. It stays zero when
					// nothing is hit, which suppresses the arc at the end.
					vectorToCollisionPoint = m_HexGrid.transform.position + new Vector3(m_RaycastHit.point.x, 0f, m_RaycastHit.point.z);
					
					if (m_RaycastHit.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
					{
						AxialCoords coords = m_HexGrid.ConvertRelativeCoordsToAxialCoords(m_RaycastHit.point.x, m_RaycastHit.point.z);
						
						// Zero coords count as no tile, the same value Execute checks before
						// acting.
						if (coords != AxialCoords.zero && m_HexGrid.AreCoordsOnGrid(coords))
						{
							if (!m_HexGrid.IsTileBlocked(coords, BlockFlags.BLOCKED_BY_TERRAIN|BlockFlags.BLOCKED_BY_PESTICIDE))
							{
								m_TargetType = TouchControlBase.TargetType.HexTile;
								m_CurrentCoords = coords;	
								
								data.axialCoords = coords;
								data.beeMovement = BeeMovementType.Hextile;
								data.hextileType = m_HexGrid.GetHexTile( coords ).hexTileType;
								
								// The preview uses IsInteractionPossible; the arc color changes
								// from highlightColor to defaultColor only when the move is
								// allowed.
								if (m_IsMarked ? ScriptSequenceManager.IsInteractionPossible(InteractionType.MoveMarkedBee, data) : ScriptSequenceManager.IsInteractionPossible(InteractionType.MoveBee, data)) 
								{
									color = m_ArcRendererInstance.defaultColor;
									Level.Instance().ShowTileMarker(coords);
								}
								else
								{
									Level.Instance().HideTileMarker();
								}
							}
							else
                           	{
                            	Level.Instance().HideTileMarker();
                          	}
							m_Marker.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = color;
						}
					}
					
					if (m_RaycastHit.collider.gameObject.layer == LayerMask.NameToLayer("Building"))
					{
						Tower tower = m_RaycastHit.collider.gameObject.GetComponent<Tower>();
						// Mounted towers are ignored. An unmounted tower is kept even when the
						// move is refused, because Execute repeats the check and plays the fail
						// sound.
						if (tower != null && !tower.isMounted)
						{									
							m_TargetType = TouchControlBase.TargetType.Tower;	
														
							data.beeMovement = BeeMovementType.Tower;
							data.axialCoords = tower.coords;
							data.unitType = tower.unitType;
							data.hextileType = HexTile.TileType.None;
							
                            if (m_IsMarked ? ScriptSequenceManager.IsInteractionPossible(InteractionType.MoveMarkedBee, data) : ScriptSequenceManager.IsInteractionPossible(InteractionType.MoveBee, data)) 
							{
								color = m_ArcRendererInstance.defaultColor;
								Level.Instance().ShowTileMarker(tower.coords);
							}
							m_CurrentTower = tower;
						}
					}
					
					if (m_RaycastHit.collider.gameObject.layer == LayerMask.NameToLayer("Hive"))
					{
						BeeHive hive = m_RaycastHit.collider.gameObject.GetComponent<BeeHive>();
						if (hive != null)
						{	
							// A hive always previews as allowed; its permission is checked only in
							// Execute.
							m_TargetType = TouchControlBase.TargetType.Hive;
							color = m_ArcRendererInstance.defaultColor;
						}
					}
					
					if (m_RaycastHit.collider.gameObject.layer == LayerMask.NameToLayer("Cage"))
					{
						m_TargetType = TouchControlBase.TargetType.Cage;	
						
						m_CurrentCage = m_RaycastHit.collider.gameObject.transform;
						
						data.beeMovement = BeeMovementType.Cage;
						data.hextileType = HexTile.TileType.None;
						
						if (m_IsMarked ? ScriptSequenceManager.IsInteractionPossible(InteractionType.MoveMarkedBee, data) : ScriptSequenceManager.IsInteractionPossible(InteractionType.MoveBee, data)) 
						{
							color = m_ArcRendererInstance.defaultColor;
							// The tile marker goes to the coords of the WorkerBee on the cage's
							// parent object.
							Level.Instance().ShowTileMarker( m_CurrentCage.parent.GetComponent<WorkerBee>().coords );
						}
					}
				}
				
				if (vectorToCollisionPoint != Vector3.zero)
				{
					m_ArcRendererInstance.EmitParticleBurst(transform.position, vectorToCollisionPoint, color);
				}  
			}
		}
		
		protected virtual void OnUpdated()
		{		
		    if (m_ActivationLayer == -1)
		        return;   
			
			if (m_TargetingEnabled && m_ControlsEnabled)
			{
				// Targeting updates start only after the finger begins swiping, not on the
				// activating hold itself.
				if (GestureManager.Instance().swipeActive && !m_TargetingUpdateEnabled)
				{					
					StartTargeting();
				}
				
				// Releasing ends targeting: Execute acts on the last recorded target, and then
				// EndTargeting clears it.
				if (!GestureManager.Instance().GetMouseTouch().mouseButtonDown)
				{					
					Execute();
					EndTargeting();
				}
				else
				{
					UpdateTargeting();
				}
			}
			else
			{
				if (m_FirstTouch)
				{
					if (GestureManager.Instance().GetMouseTouch().mouseButtonDown)
					{
						// A right-click is rejected only when a mouse is present; on touch-only
						// devices every press passes.
						if(!GestureManager.Instance().GetMouseTouch().wasRightMouse || !Input.mousePresent)
						{
							// If moving is not allowed, m_FirstTouch stays true and the press is
							// re-checked every frame while it is held.
							var canMove = (m_IsMarked) ? ScriptSequenceManager.IsInteractionPossible(InteractionType.MoveMarkedBee) : ScriptSequenceManager.IsInteractionPossible(InteractionType.MoveBee);
							if (!canMove)
							{
								return;
							}
							else
							{			
								m_FirstTouch = false;
								
	                            var hitResult = GestureManager.Instance().GetTouchRaycastData(GestureManager.Instance().GetTouchPosition(), ref m_RaycastHit, m_ActivationLayer, false);
								
								// Only a hit on this exact GameObject starts a long touch.
								if (hitResult && m_RaycastHit.collider != null && m_RaycastHit.collider.gameObject == this.gameObject)
								{
									m_LongTouchTimer = 0f;
									m_TouchHit = true;
									m_StartTouchPosition = GestureManager.Instance().GetTouchPosition();
									
									// With a mouse the indicator charges instantly, matching the
									// immediate detection further down.
									LongTouchIndicatorController.StartCharge(Input.mousePresent ? 0f : ACTIVATION_TIME, null);								
								}
							}
						}
					}
				}
				else
				{		
					if (m_LongTouchDetected)
					{
						if (m_TouchHit && !m_TargetingEnabled)
						{
							m_TargetingUpdateEnabled = false;
							m_TargetingEnabled = true;							
							
							m_Unit.movementController.StopMovement();
							
							GameCam.Instance().DisableInputTemporarily();
							
							m_Voice.PlaySelectSound();
							
							ShowMarker (true);
							SetMarkerColor(m_ArcRendererInstance.defaultColor);
						}
						else
						{
							// A long touch that did not start on this object leaves targeting off.
							m_TargetingEnabled = false;
						}
					}
					else if (m_TouchHit)
					{
						// Starting to swipe before the hold completes cancels the charge
						// indicator.
						if (GestureManager.Instance().swipeActive)
						{
							LongTouchIndicatorController.CancelCharge(null);
						}
			        }
			

					// Either a release or disabled controls ends the press and resets the touch
					// state for the next one.
					if (!GestureManager.Instance().GetMouseTouch().mouseButtonDown || !m_ControlsEnabled)
					{
						if (!m_FirstTouch)
						{
							m_FirstTouch = true;
							if (m_TouchHit)
							{
								m_TouchHit = false;
								m_LongTouchTimer = 0f;
								ShowMarker (false);
                         		Level.Instance().HideTileMarker();
				                Level.Instance().HideMarker();
								// A completed charge fades out; an incomplete one is cancelled.
								if (!LongTouchIndicatorController.fullyCharged)
								{
									LongTouchIndicatorController.CancelCharge(null);								
								}
								else
								{
									LongTouchIndicatorController.StartFadeOut(null);
								}
							}
						}
					}
					else if (!m_LongTouchDetected && m_TouchHit)
					{
						// Distance in inches: at 300 dpi, a 24-pixel drift gives 0.08 and keeps
						// the hold alive, while 36 pixels gives 0.12 and restarts the timer. A dpi
						// of 0 counts as no movement.
						var distance = Screen.dpi != 0f ? (GestureManager.Instance().GetTouchPosition() - m_StartTouchPosition).magnitude / Screen.dpi : 0f;
						
						if (distance < 0.1f)
						{
							m_LongTouchTimer += Time.deltaTime;						
							if (m_LongTouchTimer >= ACTIVATION_TIME || Input.mousePresent)
							{
								m_LongTouchDetected = true;
								// The return skips the reset below, so the next frame sees
								// m_LongTouchDetected and enables targeting.
								return;
							}
						}
						else
						{
							m_LongTouchTimer = 0f;
						}
					}	
				}	
			}
			
			m_LongTouchDetected = false;
		}
		
		protected virtual void Execute()
		{
			// Each case validates with ValidateInteraction. A failure plays the fail sound and
			// returns before CustomExecutionLogic, so the hook runs only for accepted moves.
			var data = new InteractionData();				
			data.hextileType = HexTile.TileType.None;
            
			switch (m_TargetType)
			{
			case TargetType.HexTile:
				
				data.beeMovement = BeeMovementType.Hextile;
				
				// With zero coords nothing happens, not even a sound.
				if  (m_CurrentCoords != AxialCoords.zero)
				{
					HexTile currentTile = m_HexGrid.GetHexTile( m_CurrentCoords );
					if (currentTile == null)
						break;
					
					data.hextileType = currentTile.hexTileType;
					data.axialCoords = currentTile.coords;
					
					var canMove = (m_IsMarked) ? ScriptSequenceManager.ValidateInteraction(InteractionType.MoveMarkedBee, data) : ScriptSequenceManager.ValidateInteraction(InteractionType.MoveBee, data);
					
  					if (!canMove)
					{
						m_Voice.PlayReleaseFailSound();
						return;
					}
					
					HexTile tile = currentTile;
					
					if (tile != null)
					{
						CustomExecutionLogic(m_TargetType);
						
						m_Voice.PlayReleaseSound();
						
						switch(tile.hexTileType)
						{
						
						case HexTile.TileType.Meadow:
						case HexTile.TileType.Water:
						case HexTile.TileType.Field:
						case HexTile.TileType.HoneyDewForest:
							
							//Check if resource can be harvested
							
							var resourceCapacity = Level.Instance().GetResources().GetResourceCapacity(tile.resourceType);
							
							// A resource tile is harvested only if it still holds resources and
							// the level has capacity for that type; otherwise the unit just walks
							// there.
							if (tile.resources.HasAvailableResources() && resourceCapacity > 0)
							{
								m_Unit.AIController.ExecuteTaskCommand(new HarvestResourcesTaskCommand(tile));
							}
							else
							{
								m_Unit.AIController.ExecuteTaskCommand(new GoToTileTaskCommand(tile));
							}
							
							break;
								
						case HexTile.TileType.Desert:
						case HexTile.TileType.PollutedDesert:
						case HexTile.TileType.SpawnPoint:
						case HexTile.TileType.PollutedWater:
							m_Unit.AIController.ExecuteTaskCommand(new GoToTileTaskCommand(tile));
							break;
						}
					}
				}
				break;
				
			case TargetType.Tower:
				
				data.beeMovement = BeeMovementType.Tower;
				
				if (m_CurrentTower != null)
				{					
					data.axialCoords = m_CurrentTower.coords;
					data.unitType = m_CurrentTower.unitType;
					
					var canMove = (m_IsMarked) ? ScriptSequenceManager.ValidateInteraction(InteractionType.MoveMarkedBee, data) : ScriptSequenceManager.ValidateInteraction(InteractionType.MoveBee, data);
                    
					if (!canMove)
					{
						m_Voice.PlayReleaseFailSound();
						return;
					}
					
					CustomExecutionLogic(m_TargetType);
					m_Voice.PlayReleaseSound();
					m_Unit.AIController.ExecuteTaskCommand(new MountTowerTaskCommand(m_CurrentTower));
				}
				break;
				
			case TargetType.Cage:
				if (m_CurrentCage != null)
				{					
					data.beeMovement = BeeMovementType.Cage;
					
					var canMove = (m_IsMarked) ? ScriptSequenceManager.ValidateInteraction(InteractionType.MoveMarkedBee, data) : ScriptSequenceManager.ValidateInteraction(InteractionType.MoveBee, data);
					if (!canMove)
					{
						m_Voice.PlayReleaseFailSound();
						return;
					}
					
					CustomExecutionLogic(m_TargetType);
					m_Voice.PlayReleaseSound();
					// The bee freed is the WorkerBee on the cage's parent object.
					m_Unit.AIController.ExecuteTaskCommand(new ReleaseBeeTaskCommand(m_CurrentCage.parent.GetComponent<WorkerBee>()));
				}
				break;
				
			case TargetType.Hive:
				
				var canMoveToHive = (m_IsMarked) ? ScriptSequenceManager.ValidateInteraction(InteractionType.MoveMarkedBee, data) : ScriptSequenceManager.ValidateInteraction(InteractionType.MoveBee, data);
				if (!canMoveToHive)
				{
					m_Voice.PlayReleaseFailSound();
					return;
				}
				
				CustomExecutionLogic(m_TargetType);
				m_Voice.PlayReleaseSound();
				m_Unit.AIController.ExecuteTaskCommand(new DeliverResourcesTaskCommand ());
				break;
			case TargetType.None:
				// A release over nothing targetable only plays the fail sound.
				m_Voice.PlayReleaseFailSound();
				break;
			}
		}
		
		protected virtual void ShowMarker(bool in_Value)
		{
			if (m_Marker != null)
			{
				m_Marker.gameObject.SetActive(in_Value);
			}
		}
		
		protected bool IsMarkerVisible()
		{
			if (m_Marker != null)
			{
				// activeSelf reflects only the marker's own flag, not whether its parents are
				// active.
				return m_Marker.gameObject.activeSelf;
			}
			return false;
		}
		
		protected void SetMarkerColor(Color in_Color)
		{
			if (m_Marker != null)
			{
				var renderer = m_Marker.GetComponentInChildren<MeshRenderer>();
				// Changing sharedMaterial recolors every renderer that shares that material, not
				// just this marker.
				renderer.sharedMaterial.color = in_Color;
			}
		}
		
		protected void SetActivationLayer(string in_LayerName)
		{
			// Replaces any earlier mask with the single bit for that layer.
			m_ActivationLayer = 1 << LayerMask.NameToLayer(in_LayerName);
		}
		
		protected void SetActivationLayer(string[] in_LayerNames)
		{
            m_ActivationLayer = 0;
			for (int i = 0; i < in_LayerNames.Length; ++i)
			{
			    // The & 31 keeps the shift inside an int's 32 bits. Names on layers 8 and 9 give
			    // 256 | 512 = 768. An empty array gives 0, which enables OnUpdated, but the
			    // activation raycast then hits nothing.
			    m_ActivationLayer |= 1 << (LayerMask.NameToLayer(in_LayerNames[i]) & 31);
			}
		}
		
		/// <summary>
		/// Called only after a move passes validation, just before the release sound and the task
		/// command.
		/// </summary>
		protected virtual void CustomExecutionLogic( TargetType in_TargetType )
		{
			
		}
		
		protected enum TargetType
		{
			None 	= 0,
			HexTile	= 1,
			Tower	= 2,
			Cage	= 3,
			Hive	= 4
		}
	}

}
