/*
 * Runs a single-use ball that the player places on a hex tile, aims by dragging, and releases to
 * roll straight across the grid, damaging enemy units it passes. A start tile moves it from
 * SetStartPoint to SetDirection: PlaceInLevel does this for a pre-placed ball, otherwise a touch
 * on a Desert, Field or Water tile does. A touch start arms targeting; Update begins aiming on a
 * swipe, redraws the aim arc while the button is held, and calls Execute on release to launch.
 * After launch Update spins and moves the ball each frame and destroys it once the tile below is
 * missing or of another type.
 */
using UnityEngine;
using System;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units.Steering;
using DorneBex.BaF.Config;
using DorneBex.Utils.PathFinding;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Audio;
using DorneBex.BaF.UnityServices;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Game
{
    public class DungBeetleBall : MonoBehaviour
    {
        #region Interface

            #region Delegates
                /// <summary>
                /// Signature for the launch notification; it takes no arguments.
                /// </summary>
                public delegate void DelegateDungBallLaunched();
            #endregion Delegates

            #region Events
                /// <summary>
                /// Raised from Execute at the moment the state switches to Launched, before the
                /// roll sound and analytics event.
                /// </summary>
                public event DelegateDungBallLaunched OnDungBallLaunched;
            #endregion Events

    #endregion Interface

        #region Private types

            /// <summary>
            /// SetStartPoint is the default value 0, so a ball starts there unless the serialized
            /// m_State says otherwise.
            /// </summary>
            public enum DungBeetleBallState
            {
                SetStartPoint,
                SetDirection,
                Launched,
            }

        #endregion Private types

        #region Public members

            #region Properties
            #endregion Properties

            #region Methods
                /// <summary>
                /// Damage and roll speed are read from the unit database on every enable, replacing
                /// the field defaults.
                /// </summary>
                void OnEnable()
                {
    		        // get config data
    		        m_Damage = GameParams.unitDB.GetSpecialUnitData(UnitManager.SpecialUnityType.DungBeetleBall).damage;
    		        // The roll speed drives both travel distance per second and the spin rate in
    		        // Update.
    		        m_RollSpeed = GameParams.unitDB.GetSpecialUnitData(UnitManager.SpecialUnityType.DungBeetleBall).GetCustomAttribute(CustomAttribute.AttributeType.RollingSpeed).floatValue;

    		        // Disable Sphere Mesh and Proxy mesh
    		        m_PlacementProxy.SetActive(false);
    		        // The ball and placement proxy stay hidden until a start tile is chosen.
    		        m_RendererRoot.SetActive(false);

    				//Create an arrow from Beetle
                    m_ArcRenderer = Instantiate(m_ArcRenderer);
                    m_ArcRenderer.transform.parent = transform;
                    m_ArcRenderer.transform.localPosition = Vector3.zero;

    				// Cached for UpdateTargeting's raycast-to-tile conversion.
    				m_HexGrid = Level.Instance().GetHexGrid();

                    // Paired with the removal in OnDisable, so a disabled ball, including one
                    // disabled after a crash, gets no touch gestures.
                    GestureManager.OnGestureDetected += OnGestureDetected;
                }
                void OnDisable()
                {
                    GestureManager.OnGestureDetected -= OnGestureDetected;
                }
                void Update()
                {
                    // Targeting is armed by OnGestureDetected and runs until release; once
                    // launched this block is skipped.
                    if(m_TargetingEnabled && m_State != DungBeetleBallState.Launched)
                    {
                        //Enable Target
                        if(GestureManager.Instance().swipeActive && (!m_TargetingUpdateEnabled) && !GestureManager.Instance().GetMouseTouch().wasRightMouse)
                        {
                            // m_TargetingUpdateEnabled makes this happen only once per armed
                            // touch; right-mouse swipes never start aiming.
                            StartTargeting();
                        }

                        if(!GestureManager.Instance().GetMouseTouch().mouseButtonDown)
                        {
                            // Execute runs before EndTargeting so the launch uses the target
                            // chosen while dragging; EndTargeting then clears m_TargetingEnabled
                            // and this block stops.
                            Execute();
                            EndTargeting();
                        }
                        else
                        {
                            UpdateTargeting();
                        }
    				}

                    if(m_State == DungBeetleBallState.Launched)
                    {
    					// Degrees of spin this frame. Travel this frame is m_RollSpeed *
    					// deltaTime, so the ball turns 180 degrees per world unit rolled; with
    					// speed 2 and deltaTime 0.02 it moves 0.04 units and turns 7.2 degrees.
    					var rollSpeed = m_RollSpeed * 180 * Time.deltaTime;
                        m_Renderer.Rotate(Vector3.right,rollSpeed);

                        // Rolling in a straight forward direction
                        transform.position += transform.forward * m_RollSpeed * Time.deltaTime;

    					// Check tile below
                        var checkCoords = Level.Instance().GetHexGrid().ConvertWorldCoordsToAxialCoords(transform.position);
                        var checkTile   = Level.Instance().GetHexGrid().GetHexTile(checkCoords);
                        // Only Desert, Field and Water tiles allow rolling, the same set that
                        // allows a start tile; off the grid the tile is null and the ball crashes
                        // too.
                        if (checkTile == null ||
						   (checkTile != null && 
						   checkTile.hexTileType != HexTile.TileType.Desert &&
						   checkTile.hexTileType != HexTile.TileType.Field &&
						   checkTile.hexTileType != HexTile.TileType.Water)) {
                            AudioManager.StopAllSounds(SoundType.Game_DungBallRoll);
                            AudioManager.PlaySound(SoundType.Game_DungBallCrash, transform.position, false, 1f);
                            Instantiate(m_DestructionEffect, transform.position, Quaternion.identity);
                            // The short delay lets the crash sound and effect start before the
                            // object is removed.
                            Destroy(gameObject, 0.1f);
                            // Disabling stops Update at once, so the crash is not repeated during
                            // the destroy delay.
                            enabled = false;
                        }
                    }

                }

                void OnTriggerEnter(Collider in_Collider)
                {
                    if (in_Collider == null || in_Collider.gameObject == null)
                    {
                        return;
                    }

                    // Damage applies only while rolling and only to objects on the "EnemyUnit"
                    // layer that carry EnemyMobileUnit; the ball keeps rolling after each hit, and
                    // each trigger entry deals damage again.
                    if (m_State == DungBeetleBallState.Launched && in_Collider.gameObject.layer == LayerMask.NameToLayer("EnemyUnit"))
                    {
                        EnemyMobileUnit enemy = in_Collider.gameObject.GetComponent<EnemyMobileUnit>();
                        if(enemy != null)
                        {
    						enemy.TakeDamage(m_Damage);
                            AudioManager.PlaySound(SoundType.Game_DungBallHit, transform.position, false, 1f);
                        }
                    }
                }
    		#region Ball Targeting
    			/// <summary>
    			/// Called once per armed touch when a swipe starts; the camera stops taking input
    			/// so the drag aims the ball instead of moving the view.
    			/// </summary>
    			void StartTargeting()
                {
                    m_CurrentTargetCoords = AxialCoords.zero;
                    m_TargetingUpdateEnabled = true;
                    GameCam.Instance().DisableInputTemporarily();
                }
                /// <summary>
                /// Leaves m_TargetPosition set, so Execute, which runs just before this, can still
                /// read it.
                /// </summary>
                void EndTargeting()
                {
                    m_CurrentTargetCoords = AxialCoords.zero;
                    m_TargetingEnabled = false;
    				Level.Instance().HideTileMarker();
    				Level.Instance().HideMarker();
                    m_PlacementProxy.SetActive(false);
                }

                /// <summary>
                /// Raycasts the touch onto the Ground layer, turns the hit into a tile, and stores
                /// a valid target tile centre in m_TargetPosition; Vector3.zero there means no
                /// valid target.
                /// </summary>
                void UpdateTargeting()
                {
                    if(m_TargetingUpdateEnabled)
                    {
                        //Cast ray
                        Vector3 worldPosition = Vector3.zero;
                        Color colour = Color.white;
                        GestureManager.Instance().GetTouchRaycastData(GestureManager.Instance().GetTouchPosition(), ref m_RaycastHit, 1 << LayerMask.NameToLayer("Ground"), true);

                        if (m_RaycastHit.collider != null && m_RaycastHit.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
                        {
                            // Drawing position for the aim arc, the grid origin plus the hit's x
                            // and z.
                            worldPosition = m_HexGrid.transform.position + new Vector3(m_RaycastHit.point.x, 0, m_RaycastHit.point.z);

                            var coords = m_HexGrid.ConvertRelativeCoordsToAxialCoords(m_RaycastHit.point.x, m_RaycastHit.point.z);

                            // AxialCoords.zero doubles as "no tile" here, so a hit that converts
                            // to it leaves the target as it was.
                            if (coords != AxialCoords.zero)
                            {
                                //Cannot Target Start Position
                                if(coords == m_StartCoords)
                                {
                                    // Aiming at the ball's own tile clears the target and returns
                                    // before an arc is drawn.
                                    m_TargetPosition = Vector3.zero;
                                    return;
                                }


                                //Check Tile Blocked
                                if (!m_HexGrid.IsTileBlocked(coords, BlockFlags.BLOCKED_BY_TERRAIN|BlockFlags.BLOCKED_BY_PESTICIDE))
                                {
                                    // A valid target is the centre of the tile, not the touch
                                    // point.
                                    m_TargetPosition = m_HexGrid.ConvertAxialCoordsToWorldCoords(coords);
                                    m_CurrentTargetCoords = coords;
    								colour = m_ArcRenderer.defaultColor;
                                }
                                else
                                {
                                    //Highlight
                                    m_TargetPosition = Vector3.zero;
                                    m_CurrentTargetCoords = AxialCoords.zero;
    								colour = m_ArcRenderer.highlightColor;
                                }
                            }
                        }

                        // The arc is drawn whenever the ray hit ground, including when no valid
                        // target was found.
                        if(worldPosition != Vector3.zero)
                        {
                            m_ArcRenderer.EmitParticleBurst(transform.position,worldPosition,colour);
                        }
                    }
                }

                /// <summary>
                /// Launches only from SetDirection with a target set. The direction is taken from
                /// ball to target and its y zeroed, so a target at another height still gives a
                /// horizontal roll; ball (0,0,0) and target (3,0,4) give forward (0.6,0,0.8).
                /// </summary>
                void Execute()
                {
                    if (m_State == DungBeetleBallState.SetDirection
                        && m_TargetPosition != Vector3.zero)
                    {
                        var targetDirection = m_TargetPosition - transform.position;
                        var normalizedDirection = targetDirection.normalized;
                        normalizedDirection.y = 0;
                        transform.forward = normalizedDirection;

                        m_State = DungBeetleBallState.Launched;
                        m_RendererRoot.SetActive(true);
                        m_PlacementProxy.SetActive(false);

    					// Fire event
    					if (OnDungBallLaunched != null) OnDungBallLaunched();
    
                        Debug.Log("Launching in direction: " + normalizedDirection);
                        // The roll sound is tied to the ball's transform and is stopped by the
                        // crash branch in Update.
                        AudioManager.PlaySound(SoundType.Game_DungBallRoll, transform, true, 1f);
                    
    					// Log Custom Event
    					var name = UnityAnalyticsIntegration.EVENT_DUNG_BEETLE_BALL;
    					var parameters = new System.Collections.Generic.Dictionary<string, object>();
    					// The level id is "Level_" plus the level number, for example "Level_7".
    					parameters.Add(UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_"+Level.Instance().CurrentLevelFile.levelNumber);
    					UnityAnalyticsIntegration.CustomEvent(name, parameters);
                    }
                }
    		#endregion

            /// <summary>
            /// Sets up a pre-placed ball on the given tile, ready for aiming. Setting m_PrePlaced
            /// means a later touch must hit the ball's own collider to arm targeting rather than
            /// pick a new start tile.
            /// </summary>
            public void PlaceInLevel(AxialCoords in_Coords)
            {
                m_StartCoords = in_Coords;
                // Detaches the tile-selection handler so taps on tiles no longer move the start
                // point.
                Level.OnTileSelected -= OnTileSelected;
                m_State = DungBeetleBallState.SetDirection;
                m_RendererRoot.SetActive(true);
                transform.position = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(in_Coords);
                m_PrePlaced = true;
            }
            #endregion Methods

        #endregion Public members


        #region Private members

            #region Members
                /// <summary>
                /// Serialized, so its inspector value sets the starting state.
                /// </summary>
                [SerializeField]
                DungBeetleBallState m_State;

    			// Vars
                float m_Damage = 10f;
                /// <summary>
                /// World units per second; also scales the spin in Update.
                /// </summary>
                float m_RollSpeed;

    			// Refs
    			[SerializeField]
    			GameObject m_RendererRoot;

                [SerializeField]
                Transform m_Renderer;

                [SerializeField]
                GameObject m_PlacementProxy;

                [SerializeField]
                GameObject m_DestructionEffect;

                [SerializeField]
                SoundType[] m_CrashSounds;

                float m_CooldownTime;
                bool m_IsLaunched;
                /// <summary>
                /// Set by a touch start that arms aiming, cleared on release in EndTargeting or by
                /// a touch that misses.
                /// </summary>
                bool m_TargetingEnabled;
                /// <summary>
                /// True once a swipe has started aiming; reset on each arming touch start.
                /// </summary>
                bool m_TargetingUpdateEnabled;
                [SerializeField]
                ArcRenderer m_ArcRenderer;

                /// <summary>
                /// Vector3.zero means no valid target; Execute will not launch while it holds that
                /// value.
                /// </summary>
                Vector3 m_TargetPosition = Vector3.zero;
                HexGrid m_HexGrid;
                /// <summary>
                /// The tile the ball sits on; it can never be the target.
                /// </summary>
                AxialCoords m_StartCoords;
                AxialCoords m_CurrentTargetCoords;
                /// <summary>
                /// Reused buffer filled by each UpdateTargeting raycast.
                /// </summary>
                RaycastHit m_RaycastHit = new RaycastHit();
                bool m_PrePlaced;
            #endregion Members

            #region Methods
                // Returns true if ground is hit and sets the point of hit in in_WorldPosition
                bool GetGroundTouchPosition(ref Vector3 in_WorldPosition)
                {
                    // Casts against the "CameraGround" layer only, without the Ground filter used
                    // while aiming.
                    RaycastHit hit = new RaycastHit();
                    int groundLayer = LayerMask.NameToLayer("CameraGround");
                    groundLayer = 1 << groundLayer;
                    bool didHit = GestureManager.Instance().GetTouchRaycastData(GestureManager.Instance().GetTouchPosition(), ref hit, groundLayer, false);

                    in_WorldPosition = hit.point;

                    return didHit;
                }

                /// <summary>
                /// Moves the ball to a new start tile, shows the proxy and enters SetDirection;
                /// used by both the touch and the tile-selection paths.
                /// </summary>
                void ActivatePlacementProxy(AxialCoords in_Coords)
                {
                    if(!m_PlacementProxy.activeSelf)
                    {
                        m_PlacementProxy.SetActive(true);
                    }

                    m_StartCoords = in_Coords;
                    m_State = DungBeetleBallState.SetDirection;
                    transform.position = Level.Instance().GetHexGrid().ConvertAxialCoordsToWorldCoords(in_Coords);
                    AudioManager.PlaySound(SoundType.Game_DungBallSelect, false, 1f);
                }

            #endregion Methods


            #region Callbacks
                /// <summary>
                /// Reacts only to touch starts and ignores every gesture after launch.
                /// </summary>
                void OnGestureDetected(Gesture in_Gesture)
                {
                    try
                    {
                        if (m_State == DungBeetleBallState.Launched) 
                        {
                            return;
                        }

                        if (in_Gesture.type == Gesture.Type.TouchStart) 
                        {
                            if(m_PrePlaced)
                            {
    			                // A pre-placed ball arms aiming only when the touch lands on its
    			                // own collider; a touch anywhere else disarms it and hides the
    			                // proxy.
    			                if (in_Gesture.raycastData.collider != null && in_Gesture.raycastData.collider.gameObject == gameObject)
    			                {
    								m_TargetingUpdateEnabled = false;
                                    m_TargetingEnabled = true;

    			                    GameCam.Instance().DisableInputTemporarily();
    				            }
    				            else
    				            {
                                    m_TargetingEnabled = false;
                                    m_PlacementProxy.SetActive(false);
                                }
                            }
                            else
                            {
    						    //Hit ground
    						    if (in_Gesture.raycastData.collider != null)
    						    {
                                    // Otherwise the touched ground picks the start tile, which
                                    // must be one the ball may roll on; a touch on any other tile
                                    // type leaves the targeting state unchanged.
                                    AxialCoords startCoords = Level.Instance().GetHexGrid().ConvertWorldCoordsToAxialCoords(in_Gesture.raycastData.point);
                                    HexTile.TileType type = Level.Instance().GetHexGrid().GetHexTile(startCoords).hexTileType;
                                    if(type == HexTile.TileType.Desert || type == HexTile.TileType.Field || type == HexTile.TileType.Water)
                                    {
                                        m_TargetingUpdateEnabled = false;
                                        m_TargetingEnabled = true;

    			                        GameCam.Instance().DisableInputTemporarily();

                                        ActivatePlacementProxy(startCoords);
                                    }
                                }
                                else
    				            {
                                    // A touch that hit nothing disarms aiming.
                                    m_TargetingEnabled = false;
                                    m_PlacementProxy.SetActive(false);
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        ExceptionHandler.HandleException(exception);
                    }
                }

                void OnTileSelected(HexTile in_Tile, AxialCoords in_TileCoords)
                {
                    try
                    {
                        // Tile selections move the start point only before launch.
                        if (m_State == DungBeetleBallState.SetStartPoint || m_State == DungBeetleBallState.SetDirection)
                        {
                            ActivatePlacementProxy(in_TileCoords);
                        }
                    }
                    catch (Exception exception)
                    {
                        ExceptionHandler.HandleException(exception);
                    }
                }
            #endregion Callbacks
        #endregion Private members
    }
}
