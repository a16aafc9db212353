/*
 * Shows how many workers harvest each resource type and how many are idle, and lets the player
 * drag a worker from the panel onto the map. Level and UnitManager events do not write the labels
 * themselves: each starts a coroutine that refreshes all labels after m_FeedbackDelay seconds. A
 * button-down handler records the start touch and the resource type to take a worker from. A swipe
 * ending on the Ground layer then assigns that worker to the tile hit. The matching button-up
 * handler, if the touch moved less than 10 units, instead toggles the panel or cancels one harvest
 * of that type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using DorneBex.BaF.Game;
using DorneBex.BaF.Audio;
using UnityEngine.UI;



namespace DorneBex.BaF.UI {
    /// <summary>
    /// Expects an Animator with a "Toggle" trigger on the same GameObject; missing labels are
    /// skipped by both UpdateLabel overloads, but the arrow images are used without a null check.
    /// </summary>
    public class WorkerTaskOverviewController : MonoBehaviour {
        
        #region Constructors+Destructor
        #endregion
        
        #region Unity Events
        
        /// <summary>
        /// Caches the grid used for drop handling and draws the idle count and arrows once; the
        /// four harvest labels are first filled by the delayed refresh that the first harvest,
        /// mount or unit event starts.
        /// </summary>
        private void Start() {
            m_Animator = GetComponent<Animator>();
            m_HexGrid = Level.Instance().GetHexGrid();
            UpdateLabel(m_IdleLabel, UnitManager.Instance().GetIdleWorkerBeeCount());
            UpdateArrows();
        }
        
        private void OnEnable() {
            // Each handler is removed before it is added, so it ends up registered only once even
            // if OnEnable runs again without a matching OnDisable.
            Level.OnHarvestRegistered -= this.OnHarvestRegistered;
            Level.OnHarvestRegistered += this.OnHarvestRegistered;
            
            Level.OnHarvestDeregistered -= this.OnHarvestDeregistered;
            Level.OnHarvestDeregistered += this.OnHarvestDeregistered;
            
            Level.OnMountedBeeRegistered -= this.OnMountedBeeRegistered;
            Level.OnMountedBeeRegistered += this.OnMountedBeeRegistered;
            
            Level.OnMountedBeeDeregistered -= this.OnMountedBeeDeregistered;
            Level.OnMountedBeeDeregistered += this.OnMountedBeeDeregistered;
            
            UnitManager.OnUnitRegistered -= this.OnUnitRegistered;
            UnitManager.OnUnitRegistered += this.OnUnitRegistered;
            
            UnitManager.OnUnitDeregistered -= this.OnUnitDeregistered;
            UnitManager.OnUnitDeregistered += this.OnUnitDeregistered;
            
            GestureManager.OnGestureDetected -= this.OnGestureDetected;
            GestureManager.OnGestureDetected += this.OnGestureDetected;
        }
        
        
        
        private void OnDisable() {
            Level.OnHarvestRegistered -= this.OnHarvestRegistered;
            Level.OnHarvestDeregistered -= this.OnHarvestDeregistered;
            
            Level.OnMountedBeeRegistered -= this.OnMountedBeeRegistered;
            Level.OnMountedBeeDeregistered -= this.OnMountedBeeDeregistered;
            
            UnitManager.OnUnitRegistered -= this.OnUnitRegistered;
            UnitManager.OnUnitDeregistered -= this.OnUnitDeregistered;
            
            GestureManager.OnGestureDetected -= this.OnGestureDetected;
            
            // Cancels refreshes still waiting on their delay, so a disabled panel does not update
            // its labels afterwards.
            StopAllCoroutines();
        }
        
        private void Update() {
            if (m_WorkerDragEnabled && m_CanBeCanceled) {

                // Drag flags are cleared only after a swipe has been handled and the mouse button
                // is no longer down; while the button stays down, a later swipe still acts on the
                // same drag.
                if (!GestureManager.Instance().GetMouseTouch().mouseButtonDown) {
                    m_WorkerDragEnabled = false;
                    m_CanBeCanceled = false;
                }

                float lookDistance = 100f;

                Ray lineOfSight = Camera.main.ScreenPointToRay(GestureManager.Instance().GetTouchPosition());
                Vector3 zeroPoint = lineOfSight.GetPoint(0);
                Vector3 targetPoint = lineOfSight.GetPoint(lookDistance);

                // get normalized factor
                float normalizedYFactor = (targetPoint.y)/(targetPoint.y+Mathf.Abs(zeroPoint.y));

                // calc point with normalized Y
                Vector3 lookPoint = lineOfSight.GetPoint(lookDistance * normalizedYFactor);

            }
        }
        
        #endregion

        #region Variables
        
        [SerializeField] private Text m_MeadowLabel;
        [SerializeField] private Text m_FieldLabel;
        [SerializeField] private Text m_WaterLabel;
        [SerializeField] private Text m_HoneyDewLabel;
        [SerializeField] private Text m_IdleLabel;
        [SerializeField] private Image m_ArrowOpen;
        [SerializeField] private Image m_ArrowClosed;
        /// <summary>
        /// Seconds each event-driven refresh waits before reading counts, e.g. with the default
        /// 0.75 a harvest registered now appears on the labels 0.75 s later.
        /// </summary>
        [SerializeField] private float m_FeedbackDelay = 0.75f;
        private Animator m_Animator;
        private HexTile.TileType m_NextFieldType;
        /// <summary>
        /// Panel toggle state that drives the arrows and the open or close sound; it is flipped
        /// together with the Animator trigger and never read back from the Animator.
        /// </summary>
        private bool m_Open = false;
        /// <summary>
        /// Set by every panel button-down; swipes are acted on only while it is true.
        /// </summary>
        private bool m_WorkerDragEnabled = false;
        /// <summary>
        /// Resource type the dragged worker is taken from; None means an idle unit is used instead.
        /// </summary>
        private HexTile.TileType m_TileType = HexTile.TileType.None;
        /// <summary>
        /// Set once a swipe has been handled, which allows Update to end the drag when the button
        /// is released.
        /// </summary>
        private bool m_CanBeCanceled = false;
        private HexGrid m_HexGrid;
        /// <summary>
        /// Touch position at button-down, compared at button-up to tell a tap from a drag.
        /// </summary>
        private Vector2 m_StartTouchPos;
        
        #endregion
        
        #region Public Methods
        #endregion	
        
        #region Private Methods
        
        /// <summary>
        /// Refreshes all four harvest labels and the idle count together, whichever event started
        /// it; several events within the delay start several coroutines, and each does the same
        /// full refresh.
        /// </summary>
        private IEnumerator UpdateLabelsDelayed(float in_Delay) {
            yield return new WaitForSeconds(in_Delay);
            UpdateLabel(HexTile.TileType.Meadow);
            UpdateLabel(HexTile.TileType.Field);
            UpdateLabel(HexTile.TileType.Water);
            UpdateLabel(HexTile.TileType.HoneyDewForest);
            UpdateIdleBeeCounter();
        }
        
        private void UpdateLabel(HexTile.TileType in_FieldType) {
            Text target = null;
            switch (in_FieldType) {
            case HexTile.TileType.Meadow:
                target = m_MeadowLabel;
                break;
            case HexTile.TileType.Field:
                target = m_FieldLabel;
                break;
            case HexTile.TileType.Water:
                target = m_WaterLabel;
                break;
            case HexTile.TileType.HoneyDewForest:
                target = m_HoneyDewLabel;
                break;
            }
            
            
            // The count is fetched even for a tile type with no label, but only a non-null label
            // whose text differs from the new value is written.
            int newValue = Level.Instance().GetHarvestCount(in_FieldType);
            if (target != null && newValue.ToString().CompareTo(target.text) != 0) {
                target.text = newValue.ToString();
            }
        }
        
        private IEnumerator UpdateIdleBeeCounterDelayed(float in_Delay) {
            yield return new WaitForSeconds(in_Delay);
            UpdateIdleBeeCounter();
        }
        
        /// <summary>
        /// Writes unconditionally, unlike the tile-type overload, and ignores a missing label.
        /// </summary>
        private void UpdateLabel(Text in_Label, int in_Value) {
            if (in_Label != null) {
                in_Label.text = in_Value.ToString();
            }
        }
        
        private void UpdateIdleBeeCounter() {
            UpdateLabel(m_IdleLabel,  UnitManager.Instance().GetIdleWorkerBeeCount());
        }
        
        private void UpdateArrows() {
            m_ArrowOpen.enabled = m_Open;
            m_ArrowClosed.enabled = !m_Open;
        }
        
        /// <summary>
        /// Disables camera input temporarily, then records the source type and start touch that the
        /// swipe handler and AllowButtonInteraction use.
        /// </summary>
        private void EnableWorkerDrag(HexTile.TileType in_TileType) {
            GameCam.Instance().DisableInputTemporarily();
            m_WorkerDragEnabled = true;
            m_TileType = in_TileType;
            TouchProxy currentTouch = GestureManager.Instance().GetMouseTouch();
            m_StartTouchPos = currentTouch.position;
            
        }
        
        private bool AllowButtonInteraction() {
            TouchProxy currentTouch = GestureManager.Instance().GetMouseTouch();
            float diff = (currentTouch.position - m_StartTouchPos).magnitude;
            
            // The release counts as a tap only below 10 units of movement, e.g. a start at (100,
            // 200) and a release at (106, 208) are exactly 10 apart and count as a drag.
            return diff < 10f;
        }
        #endregion

        #region Delegated Methods

		/// <summary>
		/// The arguments are not used: any harvest change refreshes every label after the delay.
		/// </summary>
		private void OnHarvestRegistered(HexTile.TileType in_FieldType, Unit in_Unit) {
			try {
                StartCoroutine(UpdateLabelsDelayed(m_FeedbackDelay));
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnHarvestDeregistered(HexTile.TileType in_FieldType, Unit in_Unit) {
			try {
                StartCoroutine(UpdateLabelsDelayed(m_FeedbackDelay));
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        /// <summary>
        /// Mount and unmount events start the same full delayed refresh as harvest events.
        /// </summary>
        private void OnMountedBeeRegistered(MobileUnit in_WorkerBee, Tower in_Tower) {
            try {
                StartCoroutine(UpdateLabelsDelayed(m_FeedbackDelay));
            }
            catch (Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }
        
        private void OnMountedBeeDeregistered(MobileUnit in_WorkerBee, Tower in_Tower) {
            try {
                StartCoroutine(UpdateLabelsDelayed(m_FeedbackDelay));
            }
            catch (Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }

		/// <summary>
		/// Delegated method for button event
		/// </summary>
		public void OnTabButtonDown() {
			try {
                // A drag from the tab has no source type, so a drop assigns an idle unit.
                EnableWorkerDrag(HexTile.TileType.None);
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
		
		/// <summary>
		/// Delegated method for button event
		/// </summary>
		public void OnTabButtonUp() {
			try {
                if (AllowButtonInteraction()) {
                    m_WorkerDragEnabled = false;
                    // The trigger and m_Open are flipped together and stay in step only as long as
                    // every toggle goes through this handler.
                    m_Animator.SetTrigger("Toggle");
                    m_Open = !m_Open;
                    AudioManager.PlaySound(m_Open ? SoundType.UI_WorkerBeeMenuOpen : SoundType.UI_WorkerBeeMenuClose);
                    UpdateArrows();
                }
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        /// <summary>
		/// Delegated method for button event
		/// </summary>
		public void OnNectarButtonDown() {
			try {
                EnableWorkerDrag(HexTile.TileType.Meadow);
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        /// <summary>
		/// Delegated method for button event
		/// </summary>
		public void OnNectarButtonUp() {
			try {
                // On a tap, one meadow harvest is cancelled instead of starting a drag; the nectar
                // button is tied to Meadow tiles here and in its button-down handler.
                if (AllowButtonInteraction()) {
                    m_WorkerDragEnabled = false;
                    Level.Instance().CancelSingleHarvest(HexTile.TileType.Meadow);
                }
			    
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        /// <summary>
		/// Delegated method for button event
		/// </summary>
		public void OnPollenButtonDown() {
			try {
                // The pollen button is tied to Field tiles.
                EnableWorkerDrag(HexTile.TileType.Field);
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        /// <summary>
		/// Delegated method for button event
		/// </summary>
		public void OnPollenButtonUp() {
			try {
                if (AllowButtonInteraction()) {
                    m_WorkerDragEnabled = false;
                    Level.Instance().CancelSingleHarvest(HexTile.TileType.Field);
                }
			    
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        /// <summary>
		/// Delegated method for button event
		/// </summary>
		public void OnWaterButtonDown() {
			try {
                EnableWorkerDrag(HexTile.TileType.Water);
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        /// <summary>
		/// Delegated method for button event
		/// </summary>
		public void OnWaterButtonUp() {
			try {
                if (AllowButtonInteraction()) {
                    m_WorkerDragEnabled = false;
                    Level.Instance().CancelSingleHarvest(HexTile.TileType.Water);
                }
				
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        /// <summary>
		/// Delegated method for button event
		/// </summary>
		public void OnHoneyDewButtonDown() {
			try {
                // The honeydew button is tied to HoneyDewForest tiles.
                EnableWorkerDrag(HexTile.TileType.HoneyDewForest);
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        /// <summary>
		/// Delegated method for button event
		/// </summary>
		public void OnHoneyDewButtonUp() {
			try {
                if (AllowButtonInteraction()) {
                    m_WorkerDragEnabled = false;
                    Level.Instance().CancelSingleHarvest(HexTile.TileType.HoneyDewForest);
                }
				
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Delegated method for UnitManager event.
		/// </summary>
		void OnUnitRegistered(MobileUnit in_Unit) {
			try {
				// Only friendly worker bees update the idle counter; the OnUnitDestroyed handler
				// is attached to the unit itself, and OnDisable does not remove it.
				if (in_Unit.unitData.isFriendly && in_Unit.unitType == UnitManager.UnitType.WorkerBee) {
                    StartCoroutine(UpdateIdleBeeCounterDelayed(m_FeedbackDelay));
                    in_Unit.OnUnitDestroyed += this.OnUnitDestroyed;
                    
                }
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        /// <summary>
		/// Delegated method for UnitManager event.
		/// </summary>
		void OnUnitDeregistered(MobileUnit in_Unit) {
			try {
				// Any friendly unit, not only worker bees, triggers a full refresh of every label
				// when it leaves.
				if (in_Unit.unitData.isFriendly) {
                    StartCoroutine(UpdateLabelsDelayed(m_FeedbackDelay));
                }
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        
        void OnUnitDestroyed(Unit in_Unit) {
            try {
                // Because this handler stays attached to units after the component is disabled or
                // destroyed, Unity's overloaded null check and isActiveAndEnabled stop it from
                // starting a coroutine then.
                if (this == null || !isActiveAndEnabled) {
                    return;
                }
                StartCoroutine(UpdateLabelsDelayed(m_FeedbackDelay));
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
        }

		/// <summary>
		/// Delegated method for GestureManager event.
		/// </summary>
		void OnGestureDetected(Gesture in_Gesture) {
			try {
				// Only swipes during an active drag are handled; m_CanBeCanceled is set after any
				// such swipe, even one that assigned nothing.
				if (in_Gesture.type == Gesture.Type.Swipe && m_WorkerDragEnabled) {
                    if (in_Gesture.endPointRaycastData.collider != null) {
                        
                        // Drops on any layer other than Ground are ignored.
                        if (in_Gesture.endPointRaycastData.collider.gameObject.layer == LayerMask.NameToLayer("Ground")) {
                            AxialCoords droppedCoords = m_HexGrid.ConvertRelativeCoordsToAxialCoords(in_Gesture.endPointRaycastData.point.x, in_Gesture.endPointRaycastData.point.z);
                            // A drop that resolves to AxialCoords.zero is treated as hitting no
                            // tile.
                            if (droppedCoords != AxialCoords.zero) {
                                HexTile droppedTile = m_HexGrid.GetHexTile(droppedCoords);
                                
                                if (droppedTile != null) {
                                    
                                    Unit unit = null;
                                    // From the tab, an idle unit is taken; from a resource button,
                                    // CancelSingleHarvest supplies the unit, and a null result
                                    // means no command is sent.
                                    if (m_TileType == HexTile.TileType.None) {
                                        MobileUnit idleUnit = UnitManager.Instance().GetIdleMobileUnit();
                                        if (idleUnit != null) {
                                            unit = idleUnit;
                                        }
                                    } else {
                                        unit = Level.Instance().CancelSingleHarvest(m_TileType);
                                    }
                                    
                                    if (unit != null) {
                                        // Resource tiles get a harvest command, and Desert,
                                        // PollutedDesert and SpawnPoint get a move command; any
                                        // other tile type gives the unit no new command, even when
                                        // the unit came from CancelSingleHarvest.
                                        switch (droppedTile.hexTileType) {
                                        case HexTile.TileType.Meadow:
                                        case HexTile.TileType.Water:
                                        case HexTile.TileType.Field:
                                        case HexTile.TileType.HoneyDewForest:
                                            unit.AIController.ExecuteTaskCommand(new HarvestResourcesTaskCommand(droppedTile));
                                            break;
                                        case HexTile.TileType.Desert:
                                        case HexTile.TileType.PollutedDesert:
                                        case HexTile.TileType.SpawnPoint:
                                            unit.AIController.ExecuteTaskCommand(new GoToTileTaskCommand(droppedTile));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    m_CanBeCanceled = true;
				}
			}
			catch (Exception e) {
				ExceptionHandler.HandleException(e);
			}
		}
        #endregion
    }
}
