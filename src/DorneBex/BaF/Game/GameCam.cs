/*
 * A single camera controller that each LateUpdate turns mouse and touch input into motion of a
 * ground pivot (the transform root) and of the camera's distance from it. DetectDrag sorts the
 * current touch phase. Drag then moves the pivot by the ground-space difference and records
 * velocities, and AutoMove replays their average as inertia after release. PitchZoom,
 * MouseWheelZoom and Zoom slide the camera along m_ScrollDirection within distance and height
 * limits, while AutoScroll pans near screen edges when input is disabled. MoveTo and its callers
 * set a target that LateUpdate lerps toward, and every frame ends by clamping the pivot to bounds
 * taken from the hex grid collider on level load.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;

using DorneBex.BaF.ScriptSequence;

using DorneBex.Utils;
using DorneBex.Utils.Gestures;

using DorneBex.BaF.UI;

namespace DorneBex.BaF.Game
{
	public class GameCam : MonoBehaviour
	{
		/// <summary>
		/// OnLevelLoaded overwrites the x and z limits with the hex grid collider bounds; the y
		/// values are never replaced and only restrict camera height in the zoom methods.
		/// </summary>
		[SerializeField] Vector3 m_MinPosition = Vector3.zero;
		[SerializeField] Vector3 m_MaxPosition = Vector3.zero;

		/// <summary>
		/// Multiplier over normalized inertia time (0 at release, 1 after m_AutoScrollTime) applied
		/// to the averaged drag velocity in AutoMove.
		/// </summary>
		[SerializeField] AnimationCurve m_AutoDragCurve;

		/// <summary>
		/// Evaluated by SetCamAngle with 1 at minimum camera height and 0 at maximum, then scaled
		/// by m_CurveScale into a pitch offset in degrees.
		/// </summary>
		[SerializeField] AnimationCurve m_DistanceToAngleOffsetCurve;
		[SerializeField] AnimationCurve m_DistanceToZOffsetCurve;

		/// <summary>
		/// Per-second lerp factor for auto movement; with 5 at 0.02 s per frame the pivot covers
		/// 10% of the remaining distance each frame.
		/// </summary>
		[SerializeField] float m_MovementSmoothing = 5;
		[SerializeField] float m_PerspectiveZoomSensitivity = 0.1f;
		[SerializeField] float m_OrtographicZoomSensitivity = 0.01f;
		[SerializeField] float m_PerspectiveMouseWheelZoomSensitivity = 1;

		[SerializeField] float m_PitchSensitivity = 1;

		/// <summary>
		/// Range for the camera-to-pivot distance; zoom results outside it are pulled back onto the
		/// range, and auto zoom runs only while the distance is strictly inside it.
		/// </summary>
		[SerializeField] float m_MinDistanceToPivot = 5;
		[SerializeField] float m_MaxDistanceToPivot = 7;

		/// <summary>
		/// Used twice: as a pixel threshold (times m_PixelRatio) before a press counts as a drag,
		/// and as the minimum average velocity magnitude that starts inertia.
		/// </summary>
		[SerializeField] float m_MinDragDistance = 30;
		[SerializeField] float m_AutoScrollTime = 2;

		/// <summary>
		/// Set in the inspector as a fraction of screen width; Start turns it into pixels, e.g. 0.1
		/// on a 1920 px screen gives 192 px, used for all four edges.
		/// </summary>
		[SerializeField] float m_ScrollBorderWidth;
		[SerializeField] float m_MaxBorderScrollSpeed;
		[SerializeField] float m_TimeToMaxBorderScrollSpeed;
		[SerializeField] AnimationCurve m_ScrollBorderSpeedCurve;

		[SerializeField] float m_CurveScale = 1;

		/// <summary>
		/// Zoom direction in world space; a positive zoom delta moves the camera along it, and
		/// clamping places the camera at pivot minus this vector times the distance.
		/// </summary>
		[SerializeField] Vector3 m_ScrollDirection = new Vector3(0, -1, 0.25f);

		[SerializeField] Camera m_OrthoCam;
		/// <summary>
		/// Blend endpoints for LerpProjectionMatrix: m_CamLerp 1 gives this stored perspective
		/// matrix and local position, 0 gives m_OrthoCam's.
		/// </summary>
		[SerializeField] Matrix4x4 m_ProjectionMatrix;
		[SerializeField] Matrix4x4 m_CurrentProjectionMatrix; //for debug purposes
		[SerializeField] float m_CamLerp;

		private Vector3 m_StartLocalPosition;
		private Matrix4x4 m_StartWorldToLocal;

		/// <summary>
		/// Ring buffer of the last five drag velocities in units per second, filled in Start and
		/// written at m_VelocityIndex by Drag.
		/// </summary>
		private List<Vector2> m_PreviousVelocities = new List<Vector2>();
		private int m_VelocityIndex = 0;
		private Vector2 m_NextInitialTouchPosition;
		private Vector3 m_Velocity;

		private Transform m_CameraPivot;
		private Vector3 m_CameraPivotPosition;
		private float m_ZoomLevel = 0;

		// touch input
		private float m_PreviousDistance = 0;
		/// <summary>
		/// Screen position at TouchPhase.Began, compared with later positions to decide whether a
		/// press became a drag.
		/// </summary>
		private Vector2 m_InitialTouchPosition;

		// auto movement
		private Vector3 m_TargetPosition;
		private bool m_AutoMovementActive = false;
		private bool m_AllowDragging = true;

		// timer to reset distance
		private float m_DraggingResetTimer = 0;
		private bool m_AutoZoomActive = false;
		private float m_AutoZoomDistance = 0;

		private HexGrid m_HexGrid;

		private bool m_DragDetected = false;
		/// <summary>
		/// Drag state of the previous frame, so AutoMove can spot the single frame in which a drag
		/// ended.
		/// </summary>
		private bool m_PreviousDragDetected = false;

		private float m_DistanceToPivot = 0;
		private bool m_DisableInput = false;
		private bool m_TouchOnUI = false;

		private Camera m_Camera;

		/// <summary>
		/// Summed ground distance of all drags, reported to ScriptSequenceManager as the CameraDrag
		/// interaction value.
		/// </summary>
		private float m_TravelDistance = 0.0f;

		/// <summary>
		/// Screen.width / 800, so a 1600 px wide screen gives 2 and doubles the pixel drag
		/// threshold.
		/// </summary>
		private float m_PixelRatio = 1.0f;
			
		private Vector3 m_CurrentAutoScrollVelocity;
		private float m_CurrentAutoScrollTime;

		/// <summary>
		/// Ground point under the touch when it began; Drag keeps the pivot moving so this point
		/// stays under the finger.
		/// </summary>
		private Vector3 m_WorldSpacePositionTouchOne;
		private float m_CurrentBorderScrollTime;

		private Vector3 m_CurrentEulerAngles;

		private static GameCam g_Instance = null;
		/// <summary>
		/// Returns the instance kept by Awake; null until the first GameCam has awoken.
		/// </summary>
		public static GameCam Instance()
		{
			return g_Instance;
		}

		/// <summary>
		/// The first instance becomes the singleton and later ones destroy their whole GameObject;
		/// removing the handler before adding it keeps one subscription even though OnEnable
		/// subscribes again.
		/// </summary>
		void Awake()
		{
			if (g_Instance == null)
			{
				g_Instance = this;
				Level.OnLevelLoaded -= OnLevelLoaded;
				Level.OnLevelLoaded += OnLevelLoaded;
			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}

		void Start()
		{
			m_PixelRatio = Screen.width / 800.0f;
			// Must run once only, since the field is turned from a screen fraction into pixels in
			// place.
			m_ScrollBorderWidth *= Screen.width;

			// The pivot is the hierarchy root, so moving it carries the camera along while zoom
			// moves the camera itself.
			m_CameraPivot = transform.root;
			m_CameraPivotPosition = m_CameraPivot.position;

			// Drag indexes into this list, so all five slots must exist before the first drag
			// frame.
			for (int idx = 0; idx < 5; ++idx)
			{
				m_PreviousVelocities.Add(Vector3.zero);
			}

			m_Camera = GetComponent<Camera>();

			m_ProjectionMatrix = m_Camera.projectionMatrix;
			m_StartLocalPosition = transform.localPosition;
			m_StartWorldToLocal = transform.worldToLocalMatrix;
			m_ScrollBorderSpeedCurve.postWrapMode = WrapMode.Once;
		}

		public delegate void DelegateAutoMovementFinished();
		public event DelegateAutoMovementFinished OnAutoMovementFinished;

		public delegate void DelegateCameraPositionUpdated();
		/// <summary>
		/// Raised at the end of every LateUpdate, after the pivot has been clamped and placed.
		/// </summary>
		public event DelegateCameraPositionUpdated OnCameraPositionUpdated;

		void OnEnable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;
			GUIManager.OnHexMenuOpened -= OnHexMenuOpened;

			GestureManager.OnGestureDetected += OnGestureDetected;
			GUIManager.OnHexMenuOpened += OnHexMenuOpened;

			Level.OnLevelLoaded -= OnLevelLoaded;
			Level.OnLevelLoaded += OnLevelLoaded;
		}

		void OnDisable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;
			GUIManager.OnHexMenuOpened -= OnHexMenuOpened;

			Level.OnLevelLoaded -= OnLevelLoaded;
		}

		/// <summary>
		/// Order per frame: capture rotation, advance auto movement, process input, then clamp the
		/// pivot, place it and aim the camera at it.
		/// </summary>
		void LateUpdate()
		{
			#region Camera rotation

			// Captured once; if the local rotation is exactly zero this repeats each frame.
			if (m_CurrentEulerAngles == Vector3.zero)
			{
				m_CurrentEulerAngles = transform.localRotation.eulerAngles;
			}

			#endregion

			#region Automovement

			// A press while an interruptible auto movement runs cancels it when the raycast
			// reports a collider.
			if (m_AutoMovementActive && m_AllowDragging && GestureManager.Instance().GetMouseTouch().mouseButtonDown)
			{
				RaycastHit hit = new RaycastHit();

				if (GestureManager.Instance().GetTouchRaycastData(GestureManager.Instance().GetTouchPosition(), ref hit, 0))
				{
					if (hit.collider != null)
						m_AutoMovementActive = false;
				}
			}

			if (m_AutoMovementActive && !m_DragDetected)
			{
				// Only x and z follow the target; the pivot's height is kept and later forced to 0
				// by the clamp.
				m_CameraPivotPosition = Vector3.Lerp(m_CameraPivotPosition, new Vector3(m_TargetPosition.x, m_CameraPivotPosition.y, m_TargetPosition.z), m_MovementSmoothing * Time.unscaledDeltaTime);

				m_DistanceToPivot = Vector3.Distance(m_CameraPivotPosition, transform.position);

				if (m_DistanceToPivot > m_MinDistanceToPivot && m_DistanceToPivot < m_MaxDistanceToPivot && m_AutoZoomActive)
				{
					// The zoom step is proportional to the remaining difference: a 0.5 difference
					// at 1/60 s gives Zoom(0.167); it stops below 0.1 or when the distance leaves
					// the open limit range.
					float zoomDistance = m_DistanceToPivot - m_AutoZoomDistance;
					Zoom(Time.deltaTime * zoomDistance * 20);
					if (Mathf.Abs(zoomDistance) < 0.1f)
					{
						m_AutoZoomActive = false;
					}
				}
				else
				{
					m_AutoZoomActive = false;
				}

				// Finishes only when the pivot is within 0.1 of the target on the ground plane and
				// auto zoom has ended, then fires OnAutoMovementFinished.
				if (Vector3.Distance(new Vector3(m_CameraPivotPosition.x, 0, m_CameraPivotPosition.z), new Vector3(m_TargetPosition.x, 0, m_TargetPosition.z)) < 0.1f && !m_AutoZoomActive)
				{
					m_AutoMovementActive = false;

					if (OnAutoMovementFinished != null)
						OnAutoMovementFinished();
				}
			}

			#endregion

			#region Input
			// Dragging and input come back only when no finger or mouse button is down and no auto
			// movement runs, so MoveTo with in_AllowDrag false blocks dragging until the move ends
			// and input is released.
			if (Input.touchCount == 0 && !GestureManager.Instance().IsMouseButtonDown() && !m_AutoMovementActive) //Restore drag control
			{
				m_AllowDragging = true;
				m_DisableInput = false;
			}

			// While the game loop isn't running no input is handled, but the clamp and pivot
			// placement below still run.
			bool allowDetectDrag = GameLoop.Instance().IsGameRunning();

			if (allowDetectDrag)
			{
				if (((GestureManager.Instance().IsMouseButtonDown() && Input.touchCount == 1) || (GestureManager.Instance().IsMouseButtonDown() && Input.touchCount == 0) || GestureManager.Instance().WasMouseButtonDown()))
				{
					if (m_AllowDragging)
					{
						DetectDrag();
					}
				}
				else
				{
					// Clearing the pinch baseline makes the next two-finger frame only record a
					// distance instead of zooming by the full finger spread.
					m_PreviousDistance = 0;
					m_DragDetected = false;
				}

				//Camera manipulation is available
				if (!m_DisableInput)
				{
					// Keeps the border scroll timer at zero whenever normal camera control is
					// active.
					m_CurrentBorderScrollTime = 0;

					if (Input.touchCount == 2)
					{
						PitchZoom();
					}

					// Drag must run before AutoMove, and m_PreviousDragDetected is updated after
					// both, so AutoMove sees the drag-end transition exactly once.
					MouseWheelZoom();
					Drag();
					AutoMove();

					m_PreviousDragDetected = m_DragDetected;
				}
				else
				{
					// Edge scrolling applies only when input was disabled and the press did not
					// start over UI.
					if (m_DragDetected && !m_TouchOnUI)
					{
						AutoScroll();
					}
				}
			}
			#endregion

			//move camPivot to the designated position
			m_CameraPivotPosition = new Vector3(Mathf.Min(Mathf.Max(m_CameraPivotPosition.x, m_MinPosition.x), m_MaxPosition.x), 0, Mathf.Min(Mathf.Max(m_CameraPivotPosition.z, m_MinPosition.z), m_MaxPosition.z));

			m_CameraPivot.position = m_CameraPivotPosition;

			if (this.OnCameraPositionUpdated != null)
				this.OnCameraPositionUpdated();

			transform.LookAt(m_CameraPivot.position);
		}

		/// <summary>
		/// Blends all sixteen matrix entries linearly, e.g. m_CamLerp 0.25 takes 25% of the
		/// perspective matrix and 75% of the orthographic one, and blends the local position the
		/// same way.
		/// </summary>
		void LerpProjectionMatrix()
		{
			m_CamLerp = Mathf.Clamp01(m_CamLerp);
			Matrix4x4 interpolatedMatrix = new Matrix4x4();

			for (int row = 0; row < 4; ++row)
			{
				for (int column = 0; column < 4; ++column)
				{
					interpolatedMatrix[row, column] = m_ProjectionMatrix[row, column] * m_CamLerp + m_OrthoCam.projectionMatrix[row, column] * (1 - m_CamLerp);
				}
			}

			m_CurrentProjectionMatrix = interpolatedMatrix;

			transform.localPosition = Vector3.Lerp(m_OrthoCam.transform.localPosition, m_StartLocalPosition, m_CamLerp);
			m_Camera.projectionMatrix = interpolatedMatrix;
		}

		/// <summary>
		/// Works like Zoom in perspective mode, but the wheel axis is the delta and an out-of-range
		/// distance is clamped without m_PitchSensitivity.
		/// </summary>
		void MouseWheelZoom()
		{
			if (!ScriptSequenceManager.IsInteractionPossible(InteractionType.CameraZoom))
				return;

			if (Input.GetAxis("Mouse ScrollWheel") != 0)
			{
				Vector3 dir = m_ScrollDirection;

				Vector3 pos = transform.position + dir * Input.GetAxis("Mouse ScrollWheel") * m_PerspectiveMouseWheelZoomSensitivity;

				m_DistanceToPivot = Vector3.Distance(m_CameraPivotPosition, pos);

				if (m_DistanceToPivot < m_MinDistanceToPivot || m_DistanceToPivot > m_MaxDistanceToPivot)
				{
					m_DistanceToPivot = Mathf.Max(m_MinDistanceToPivot, Mathf.Min(m_MaxDistanceToPivot, m_DistanceToPivot));
					pos = m_CameraPivotPosition - (dir * m_DistanceToPivot);
				}

				//restrict zoom
				if (pos.y >= m_MinPosition.y && pos.y <= m_MaxPosition.y)
				{
					transform.position = pos;
				}
			}
		}

		/// <summary>
		/// Pans the pivot when the pointer sits within m_ScrollBorderWidth pixels of any screen
		/// edge, moving from screen center toward the pointer.
		/// </summary>
		void AutoScroll()
		{
			if (m_TouchOnUI)
				return;

			if (!ScriptSequenceManager.IsInteractionPossible(InteractionType.CameraDrag))
				return;

			if (!GestureManager.Instance().IsMouseButtonDown() && !GestureManager.Instance().WasMouseButtonDown())
				return;

			TouchProxy touch = GestureManager.Instance().GetMouseTouch();

			Vector2 position = touch.position;
			// Integer division, so on an odd width the center is rounded down.
			Vector2 screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);

			Vector2 diff = position - screenCenter;
			diff.Normalize();

			if (position.x < Screen.width - m_ScrollBorderWidth && position.x > m_ScrollBorderWidth && position.y > m_ScrollBorderWidth && position.y < Screen.height - m_ScrollBorderWidth)
			{
				// Inside the inner area the timer is capped at the time to max speed and then
				// decays four times faster than it grows.
				m_CurrentBorderScrollTime = Mathf.Min(m_CurrentBorderScrollTime, m_TimeToMaxBorderScrollSpeed);
				m_CurrentBorderScrollTime -= Time.unscaledDeltaTime * 4;
				return;
			}

			//Vertical and hortizontal inversd on purpose. Think of the non-static camera position
			float yDistanceToBorder = 0;
			if (position.x < m_ScrollBorderWidth)
			{
				// Depth into the border, largest over both axes: with a 192 px border and the
				// pointer at x = 50 this is 142, giving the curve 142 / 192 ≈ 0.74.
				yDistanceToBorder = m_ScrollBorderWidth - position.x;
			}
			else if (position.x > Screen.width - m_ScrollBorderWidth)
			{
				yDistanceToBorder = touch.position.x + m_ScrollBorderWidth - Screen.width;
			}

			if (position.y < m_ScrollBorderWidth)
			{
				yDistanceToBorder = Mathf.Max(m_ScrollBorderWidth - position.y, yDistanceToBorder);
			}
			else if (position.y > Screen.height - m_ScrollBorderWidth)
			{
				yDistanceToBorder = Mathf.Max(touch.position.y + m_ScrollBorderWidth - Screen.height, yDistanceToBorder);
			}

			m_CurrentBorderScrollTime += Time.unscaledDeltaTime;

			// Screen x maps to world x and screen y to world z, scaled by the curve, frame time
			// and max speed.
			Vector3 diffMove = new Vector3(diff.x, 0, diff.y) * m_ScrollBorderSpeedCurve.Evaluate(yDistanceToBorder / m_ScrollBorderWidth) * Time.unscaledDeltaTime * m_MaxBorderScrollSpeed;

			m_CameraPivotPosition = m_CameraPivotPosition + diffMove;
		}

		void SetCamAngle()
		{
			// Normalized height with 1 at m_MinPosition.y and 0 at m_MaxPosition.y; with limits 5
			// and 15 and height 10 it is 0.5.
			float distanceInPercent = 1 - ((transform.position.y - m_MinPosition.y) / (m_MaxPosition.y - m_MinPosition.y));
			Vector3 euler = transform.localRotation.eulerAngles;

			euler.x -= m_DistanceToAngleOffsetCurve.Evaluate(distanceInPercent) * m_CurveScale;

			Quaternion rot = transform.localRotation;
			// m_CurrentEulerAngles moves halfway toward the offset angle on each call.
			m_CurrentEulerAngles = Vector3.Lerp(m_CurrentEulerAngles, euler, 0.5f);

			rot.eulerAngles = m_CurrentEulerAngles;
		}

		/// <summary>
		/// Gives the pivot inertia after a drag ends, scaled by m_AutoDragCurve over
		/// m_AutoScrollTime seconds.
		/// </summary>
		void AutoMove()
		{
			if (!m_DragDetected)
			{
				//try to determine average velocity - ignore last few velocities, if they are approximately 0
				//if this is all 0, don't do anything
				//if this is not all, then move
				//and store direction and velocity;
				if (m_PreviousDragDetected)
				{
					m_Velocity = Vector3.zero;

					foreach (Vector2 vector in m_PreviousVelocities)
					{
						m_Velocity += new Vector3(vector.x, 0, vector.y);
					}

					// Averages all five slots, zeros included, so a short drag yields a smaller
					// velocity.
					m_Velocity = m_Velocity / m_PreviousVelocities.Count;

					//reset all items
					for (int idx = 0; idx < m_PreviousVelocities.Count; ++idx)
					{
						m_PreviousVelocities[idx] = Vector3.zero;
					}

					m_VelocityIndex = 0;

					//start time
					m_CurrentAutoScrollVelocity = m_Velocity;
					m_CurrentAutoScrollTime = 0;

					//only scroll if drag was hard enough.
					if (m_Velocity.magnitude < m_MinDragDistance)
					{
						m_CurrentAutoScrollTime = m_AutoScrollTime;
					}

					return;
				}

				if (m_CurrentAutoScrollTime < m_AutoScrollTime)
				{
					m_CurrentAutoScrollTime += Time.unscaledDeltaTime;

					// E.g. an average of (40,0,0) with a curve value of 0.5 at 1/60 s moves the
					// pivot about 0.33 units this frame.
					m_CurrentAutoScrollVelocity = m_Velocity * m_AutoDragCurve.Evaluate(m_CurrentAutoScrollTime / m_AutoScrollTime) * Time.unscaledDeltaTime;
					m_CameraPivotPosition = m_CameraPivotPosition + m_CurrentAutoScrollVelocity;
				}
			}
		}

		/// <summary>
		/// Two-finger zoom; it blocks dragging until all input is released.
		/// </summary>
		void PitchZoom()
		{
			if (!ScriptSequenceManager.IsInteractionPossible(InteractionType.CameraZoom))
				return;

			m_AllowDragging = false;

			TouchProxy touch = new TouchProxy(Input.GetTouch(0));
			TouchProxy touch2 = new TouchProxy(Input.GetTouch(1));

			float dist = (touch.position - touch2.position).magnitude;
			float delta = dist - m_PreviousDistance;

			// m_ZoomLevel also takes the full spread on the first pinch frame, since the baseline
			// is then 0.
			m_ZoomLevel += delta;

			if (m_PreviousDistance != 0)
			{
				// Fingers moving from 200 to 210 px apart give delta 10, which Zoom turns into 1
				// unit along the scroll direction at sensitivity 0.1.
				Zoom(delta);
			}

			m_PreviousDistance = dist;
		}

		/// <summary>
		/// Positive delta shrinks an orthographic size or moves a perspective camera along
		/// m_ScrollDirection; the position is returned even if the height check rejects it.
		/// </summary>
		Vector3 Zoom(float delta)
		{
			Vector3 pos = transform.position;
			Vector3 dir = m_ScrollDirection;

			if (m_Camera.orthographic)
			{
				m_Camera.orthographicSize += -delta * m_OrtographicZoomSensitivity;
			}
			else
			{
				pos = transform.position + dir * delta * m_PerspectiveZoomSensitivity;

				//check zoom map boundaries
				m_DistanceToPivot = Vector3.Distance(m_CameraPivotPosition, pos);

				if (m_DistanceToPivot < m_MinDistanceToPivot || m_DistanceToPivot > m_MaxDistanceToPivot)
				{
					m_DistanceToPivot = Mathf.Max(m_MinDistanceToPivot, Mathf.Min(m_MaxDistanceToPivot, m_DistanceToPivot));
					// The clamped placement is also scaled by m_PitchSensitivity.
					pos = m_CameraPivotPosition - (dir * m_DistanceToPivot * m_PitchSensitivity);
				}
			}

			//restrict zoom
			if (pos.y >= m_MinPosition.y && pos.y <= m_MaxPosition.y)
			{
				transform.position = pos;
			}

			return pos;
		}

		/// <summary>
		/// Uses the mouse proxy while a button is or was down, otherwise the first touch, and
		/// updates the drag and input flags by phase.
		/// </summary>
		void DetectDrag()
		{
			TouchProxy touch = (GestureManager.Instance().IsMouseButtonDown() || GestureManager.Instance().WasMouseButtonDown()) ? GestureManager.Instance().GetMouseTouch() : new TouchProxy(Input.GetTouch(0));

			switch (touch.phase)
			{
    			case TouchPhase.Began:
    				{
    					m_InitialTouchPosition = touch.position;
    					m_DraggingResetTimer = 0;
    					m_Velocity = Vector3.zero;
    					m_DisableInput = false;
    					m_TouchOnUI = false;

    					// A press that misses the CameraGround layer disables camera input, and is
    					// marked as a UI touch if the pointer is over an EventSystem object.
    					if (!this.GetGroundTouchPosition(ref m_WorldSpacePositionTouchOne))
    					{
    						m_DisableInput = true;
    						if (EventSystem.current.IsPointerOverGameObject())
    							m_TouchOnUI = true;
    					}

    					RaycastHit hit = new RaycastHit();
    					hit = GestureManager.Instance().GetTouchRaycastData(touch.position);
    					if (hit.collider != null)
    					{
    						// Pressing an object on the DungBeetleBall layer blocks camera input
    						// unless it was a right click.
    						if (hit.collider.gameObject.layer == LayerMask.NameToLayer("DungBeetleBall") && !touch.wasRightMouse)
    						{
    							m_DisableInput = true;
    						}
    					}
    				}
    				break;
    			case TouchPhase.Moved:
    				{
    					// With the default 30 and a pixel ratio of 2, the pointer must move more
    					// than 60 px from where it began.
    					if ((touch.position - m_InitialTouchPosition).magnitude > m_MinDragDistance * m_PixelRatio)
    					{
    						m_DragDetected = true;
    					}
    				}
    				break;
    			case TouchPhase.Ended:
    			case TouchPhase.Canceled:
    				{
    					m_DisableInput = false;
    					m_TouchOnUI = false;
    				}
    				break;
			}
		}

		/// <summary>
		/// When a mouse is present only right-button, non-touch drags move the camera.
		/// </summary>
		void Drag()
		{
			if (!ScriptSequenceManager.IsInteractionPossible(InteractionType.CameraDrag))
				return;

			if (!m_DragDetected)
			{
				return;
			}

			if (Input.mousePresent)
			{
				if (!GestureManager.Instance().GetMouseTouch().wasRightMouse || GestureManager.Instance().GetMouseTouch().wasTouchInput)
					return;
			}

			m_AutoMovementActive = false;

			//calculate touch difference - also on world space
			Vector3 worldSpacePositionTouchTwo = new Vector3();

			if (!this.GetGroundTouchPosition(ref worldSpacePositionTouchTwo))
			{
				m_DisableInput = true;
				return;
			}

			// The difference is start minus current, so a finger moving from (10,0,5) to (12,0,5)
			// gives (-2,0,0) and moves the pivot that way.
			Vector3 touchDifference = (-worldSpacePositionTouchTwo + m_WorldSpacePositionTouchOne);

			// Travel distance takes the magnitude before y is zeroed.
			m_TravelDistance += touchDifference.magnitude;
			InteractionData data = new InteractionData();

			data.fValue = m_TravelDistance;

			ScriptSequenceManager.ValidateInteraction(InteractionType.CameraDrag, data);
			touchDifference.y = 0;

			m_CameraPivotPosition = m_CameraPivotPosition + touchDifference;

			// Stores velocity in units per second, then wraps the index from 5 back to 0.
			m_PreviousVelocities[m_VelocityIndex] = new Vector2(touchDifference.x, touchDifference.z) / Time.unscaledDeltaTime;
			m_VelocityIndex++;

			if (m_VelocityIndex > m_PreviousVelocities.Count - 1)
			{
				m_VelocityIndex -= m_PreviousVelocities.Count;
			}
		}
		#region Public functions

		public float distanceToPivot
		{
			get { return m_DistanceToPivot; }
		}

		public Vector3 pivotPosition
		{
			get { return m_CameraPivotPosition; }
		}

		//Moves to given 3D world position
		//	*) in_Position		: target position
		//	*) in_AllowDrag		: enable or disable camera controls after finished transition
		//	*) in_Zoom			: enable or disable the execution of the zoom
		//	*) in_DistanceToPivot: target distance to pivot for the end of the zoom
		public void MoveTo(Vector3 in_Position, bool in_AllowDrag = false, bool in_Zoom = false, float in_DistanceToPivot = 0)
		{
			m_TargetPosition = in_Position;
			m_AutoMovementActive = true;
			m_AllowDragging = in_AllowDrag;
			m_DragDetected = false;
			m_PreviousDistance = 0;
			m_AutoZoomActive = in_Zoom;
			m_AutoZoomDistance = in_DistanceToPivot;
		}

		//Focuses the given 3D world position
		//	*) in_Position		: target position
		//	*) in_AllowDrag		: enable or disable camera controls after finished transition
		//	*) in_Zoom			: enable or disable the execution of the zoom
		//	*) in_DistanceToPivot: target distance to pivot for the end of the zoom
		public void FocusWorldPoint(Vector3 in_Position, bool in_AllowDrag = false, bool in_Zoom = false, float in_DistanceToPivot = 0)
		{
			Vector3 forward = transform.forward;
			// Slides the point back along the camera's forward to height 0: with y = 2 and
			// forward.y = -0.5 it moves 4 forward lengths; forward.y must not be 0.
			in_Position -= forward * (in_Position.y / forward.y);

			MoveTo(in_Position, in_AllowDrag, in_Zoom, in_DistanceToPivot);
		}

		//Determines if given 3D world position is in the safe area. If not, scroll to have it at the center of that area.
		//	*) in_Transform		: transform of the object to be scrolled
		//	*) in_Offset		: offset over the transform
		public void ScrollTransformInScreen(Transform in_Transform, Vector3 in_Offset)
		{
			//Define safe area in viewport coordinates
			float leftBorder = 0.2f;
			float rightBorder = 1.0f - leftBorder;
			float upperBorder = 0.5f;
			float lowerBorder = 0.2f;

			Vector3 worldPosition = in_Transform.position + in_Offset;
			Vector3 viewportPosition = Camera.main.WorldToViewportPoint(worldPosition);

			//If the object is not in the safe area, scroll it. 
			if (viewportPosition.x <= leftBorder || viewportPosition.x >= rightBorder || viewportPosition.y >= 1.0f - upperBorder || viewportPosition.y <= lowerBorder)
			{
				//In order to scroll it to the safe area, we set it's new coordinates as the closest border
				Vector3 newViewportPosition = new Vector3(Mathf.Clamp(viewportPosition.x, leftBorder, rightBorder), Mathf.Clamp(viewportPosition.y, lowerBorder, 1.0f - upperBorder), viewportPosition.z);

				//We project the point into a ray, move the origin to the new position (through the direction vector) and project it into the ground
				Vector3 direction = Camera.main.ViewportPointToRay(newViewportPosition).direction;
				direction.Normalize();
				Vector3 goalWorldPosition = Camera.main.ViewportToWorldPoint(newViewportPosition);
				// Pushes the world point along the view ray down to height 0.
				goalWorldPosition -= direction * (goalWorldPosition.y / direction.y);

				//With this new elements we get the camera movement vector
				Vector3 movementVector = goalWorldPosition - in_Transform.position;
				movementVector.y = 0;

				//We scroll the camera towards the object
				MoveTo(m_CameraPivot.transform.position - movementVector, true, false);
            }
  
  	   	}

		/// <summary>
		/// Casts through the current touch position against the CameraGround layer only, turning
		/// the layer index into a bitmask.
		/// </summary>
		private bool GetGroundTouchPosition(ref Vector3 in_WorldPosition)
		{
			//Collect information about the point
			RaycastHit hit = new RaycastHit();
			int layer = LayerMask.NameToLayer("CameraGround");
			layer = 1 << layer;

			bool result = GestureManager.Instance().GetTouchRaycastData(GestureManager.Instance().GetTouchPosition(), ref hit, layer);

			// The hit point is written even when the cast fails, so callers must check the
			// returned flag.
			in_WorldPosition = hit.point;

			return result;
		}

		//Temporaryily disables input for drag. Used to disable some touches when dragging beetles.
		public void DisableInputTemporarily()
		{
			m_DisableInput = true;
		}

		#endregion #Public functions

		#region Callbacks
		/// <summary>
		/// Exceptions from the interaction check go to ExceptionHandler instead of escaping into
		/// GestureManager.
		/// </summary>
		private void OnGestureDetected(Gesture in_Gesture)
		{
			try
			{
				if (!ScriptSequenceManager.IsInteractionPossible(InteractionType.CameraDrag))
					return;
			}
			catch (Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}

		private void OnHexMenuOpened(HexMenu in_HexMenu)
		{
			try
			{
			}
			catch (Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}

		/// <summary>
		/// Takes x and z limits from the hex grid collider bounds, keeps the y limits, then moves
		/// to the bee hive with dragging off until the move ends; any exception, such as a missing
		/// collider, goes to ExceptionHandler.
		/// </summary>
		private void OnLevelLoaded()
		{
			try
			{
				m_HexGrid = Level.Instance().GetHexGrid();

				Collider col = m_HexGrid.GetComponent<Collider>();

				m_MinPosition.x = col.bounds.min.x;
				m_MaxPosition.x = col.bounds.max.x;

				m_MinPosition.z = col.bounds.min.z;
				m_MaxPosition.z = col.bounds.max.z;

				this.MoveTo(BeeHive.Instance().transform.position);
			}
			catch (Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}
		#endregion #Callbacks
	}
}
