/*
 * Turns single-finger touch and mouse input into gesture events. Each frame it feeds either the
 * first touch or a TouchProxy built from the mouse through a touch-phase state machine, which
 * records TouchStart, LongTouch, directional swipes or Tap in the shared m_CurrentGesture. Update
 * compares the type with the one from before this frame and raises OnGestureDetected only on a
 * change. It pairs two quick taps into a DoubleTap and sends a generic Swipe after any directional
 * one. A cooldown after each reported gesture drops taps that follow too soon. Raycasts from
 * screen points into a fixed set of layers attach the scene object under the gesture, unless UI
 * covers the pointer.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DorneBex.Utils.Gestures
{
	/// <summary>
	/// A mutable record of one gesture. The manager reuses a single instance and clears it at every
	/// touch start, so a listener that needs its values after the event has to Clone it.
	/// </summary>
	public class Gesture
	{
		public enum Type
		{
			SwipeLeft,
			SwipeRight,
			SwipeUp,
			SwipeDown,
			Swipe, // general swipe
			PinchToZoom,
			Tap,
			DoubleTap,
			LongTouch,
			TouchStart,
			NONE
		}

		public Vector2 startPosition = Vector2.zero;
		public Vector2 endPosition = Vector2.zero;
		public Vector2 positionDelta = Vector2.zero;

		public float startDistance = 0.0f;
		/// <summary>
		/// For a single touch, endDistance is the pixel length of positionDelta and is updated on
		/// every Moved frame.
		/// </summary>
		public float endDistance = 0.0f;
		public float distanceDelta = 0.0f;

		public RaycastHit raycastData;
		public RaycastHit endPointRaycastData;

		public Type type = Type.NONE;

		public void Reset()
		{
			startPosition = Vector2.zero;
			endPosition = Vector2.zero;
			positionDelta = Vector2.zero;
			startDistance = 0.0f;
			endDistance = 0.0f;
			distanceDelta = 0.0f;
			type = Type.NONE;
			raycastData = new RaycastHit();
		}

		public Gesture Clone()
		{
			Gesture gesture = new Gesture();
			gesture.startPosition = startPosition;
			gesture.endPosition = endPosition;
			gesture.positionDelta = positionDelta;
			gesture.startDistance = startDistance;
			gesture.endDistance = endDistance;
			gesture.distanceDelta = distanceDelta;
			gesture.type = type;
			gesture.raycastData = raycastData;
			return gesture;
		}
	}

	/// <summary>
	/// Gives a real Touch and the mouse a common shape so HandleSingleFingerGestures treats both
	/// alike; for a wrapped Touch the mouse flags stay false.
	/// </summary>
	public class TouchProxy
	{
		public Vector2 position = Vector2.zero;
		public Vector2 deltaPosition = Vector2.zero;
		public TouchPhase phase = new TouchPhase();
		/// <summary>
		/// Stays -1 on the mouse proxy, which is built by the parameterless constructor.
		/// </summary>
		public int fingerId = -1;
		public bool mouseButtonDown = false;
		public bool wasRightMouse = false;
		public bool wasTouchInput = false;

		public TouchProxy()
		{
		}

		public TouchProxy(Touch in_Touch)
		{
			position = in_Touch.position;
			deltaPosition = in_Touch.deltaPosition;
			phase = in_Touch.phase;
			fingerId = in_Touch.fingerId;
		}
	}

	public class GestureManager : MonoBehaviour
	{
		public delegate void GestureDetected(Gesture in_Gesture);
		public static event GestureDetected OnGestureDetected;

		private static GestureManager s_Instance = null;

		/// <summary>
		/// Built once in Awake from layer names, and used whenever GetTouchRaycastData gets a mask
		/// of 0.
		/// </summary>
		private int DEFAULT_LAYERMASK;

		[SerializeField] private float m_SwipeDistanceThreshold = 50.0f;
		[SerializeField] private float m_LongTouchTimeThreshold = 0.25f;
		[SerializeField] private float m_MaxDoubleTapDelay = 0.2f;
		[SerializeField] private float m_CooldownTime = 0.25f; // because certain gestures cannot proceed other gestures

		private float m_CooldownTimer;
		private float m_LongTouchTimer = 0;

		private bool m_SwipeDetected = false;
		private bool m_PreviousMouseButtonDown = false;

		private int m_TapCount = 0;
		private float m_TapTimer = 0;

		private Camera m_UICamera = null;

		private Gesture m_CurrentGesture = new Gesture();
		private Gesture m_PreviousGesture = new Gesture();

		private TouchProxy m_MouseTouch = new TouchProxy();

		private void Awake()
		{
			if(s_Instance == null)
			{
				s_Instance = this;

				// LayerMask.NameToLayer returns -1 for an unknown name, and in C# 1 << -1 shifts
				// by 31, so a missing layer adds bit 31 instead of throwing.
				DEFAULT_LAYERMASK = 1 << LayerMask.NameToLayer("WorkerBee") |
					1 << LayerMask.NameToLayer("Building") |
					1 << LayerMask.NameToLayer("Ground") |
					1 << LayerMask.NameToLayer("DungBeetleBall") |
					1 << LayerMask.NameToLayer("Pickup") |
					1 << LayerMask.NameToLayer("Cage");
			}
			else
			{
				// A second manager is destroyed at once, inside its own Awake.
				DestroyImmediate(gameObject);
			}
		}

		private void Start()
		{
			FindUICamera();
		}

		/// <summary>
		/// The UI camera is searched again by tag after every scene load.
		/// </summary>
		private void OnLevelWasLoaded(int in_Level)
		{
			try
			{
				FindUICamera();
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnDestroy()
		{
			// The slot is cleared only by the instance that holds it, so destroying a duplicate
			// leaves the active manager registered.
			if(s_Instance == this)
			{
				s_Instance = null;				
			}
		}

		/**
		 * Basic idea: swipes are evaluated while mouse button is down + at mouse button up.
		 * Taps are ignored if they happen too fast after another gesture, to
		 * prevent "accidental taps".
		 */
		private void Update()
		{
			// Unscaled time keeps the cooldown running at the same rate when the game is paused or
			// fast forwarded.
			if(m_CooldownTimer > 0)
			{
				m_CooldownTimer -= Time.unscaledDeltaTime;
			}

			// Captured before any input is handled so that a type change made this frame can be
			// detected below.
			Gesture.Type previousType = m_CurrentGesture.type;
			switch(Input.touchCount)
			{
			case 0:

				// With no touch and no mouse button held, a finished gesture goes back to NONE, so
				// the same type can be reported again on the next touch.
				if(m_CurrentGesture.type != Gesture.Type.NONE && !m_MouseTouch.mouseButtonDown)
				{
					m_CurrentGesture.Reset();
				}
				break;
			case 1:
				// Unity reports the first touch as mouse button 0 by default, so while that button
				// is down the touch is handled once, through the mouse path below.
				if(!m_MouseTouch.mouseButtonDown)
				{
					HandleSingleFingerGestures();
				}
				break;
			case 2:
				HandleTwoFingerGestures();
				break;
			default:
				break;
			}

			UpdateMouseTouch();
			// The mouse path runs while a button is held and for one more frame after release, so
			// its Ended phase gets processed.
			if(m_MouseTouch.mouseButtonDown || (!m_MouseTouch.mouseButtonDown && m_MouseTouch.mouseButtonDown != m_PreviousMouseButtonDown))
			{
				HandleSingleFingerGestures();
			}

			// Only a change to a non-NONE type counts, so a LongTouch held for many frames is
			// reported once.
			if(m_CurrentGesture.type != previousType && m_CurrentGesture.type != Gesture.Type.NONE)
			{
				// The first tap is reported as Tap, and a copy is kept while m_TapTimer starts. A
				// second tap within m_MaxDoubleTapDelay (0.2 s by default) is turned into
				// DoubleTap and resets the count.
				if(m_CurrentGesture.type == Gesture.Type.Tap)
				{
					m_TapCount++;
					if(m_TapCount == 1)
					{
						m_TapTimer = 0;
						m_PreviousGesture = m_CurrentGesture.Clone();
					}
					else if(m_TapCount == 2)
					{
						m_CurrentGesture.type = Gesture.Type.DoubleTap;
						m_TapCount = 0;
					}
				}

				if(OnGestureDetected != null)
				{
					bool success = true;
					// While the cooldown runs only a plain Tap is held back. For example, a tap
					// 0.1 s after a swipe with the default 0.25 s cooldown is dropped, but a
					// DoubleTap still passes.
					if(m_CooldownTimer > 0)
					{
						success = m_CurrentGesture.type != Gesture.Type.Tap;
					}
					if(success)
					{
						OnGestureDetected(m_CurrentGesture);
						if(m_CurrentGesture.type == Gesture.Type.SwipeDown ||
							m_CurrentGesture.type == Gesture.Type.SwipeLeft ||
							m_CurrentGesture.type == Gesture.Type.SwipeUp ||
							m_CurrentGesture.type == Gesture.Type.SwipeRight)
						{
							// Listeners see the directional swipe first and then Swipe with the
							// same data, and m_CurrentGesture ends the frame typed as Swipe.
							m_CurrentGesture.type = Gesture.Type.Swipe;
							OnGestureDetected(m_CurrentGesture);
						}
						// TouchStart does not start the cooldown, because nearly every tap ends
						// within 0.25 s of its own touch start and would otherwise be dropped.
						if(m_CurrentGesture.type != Gesture.Type.TouchStart)
						{
							m_CooldownTimer = m_CooldownTime;
						}
					}
				}
			}

			if(m_TapCount > 0)
			{
				// The check comes before this frame's time is added, so the count lapses on the
				// first frame that begins with m_TapTimer at or past the delay.
				if(m_TapTimer >= m_MaxDoubleTapDelay)
				{
					m_TapCount = 0;
				}
				m_TapTimer += Time.unscaledDeltaTime;
			}

			// Stored last so that the next frame's UpdateMouseTouch and release checks compare
			// against this frame's button state.
			m_PreviousMouseButtonDown = m_MouseTouch.mouseButtonDown;
		}

		private void UpdateMouseTouch()
		{
			if(Input.touchCount > 0)
			{
				m_MouseTouch.wasTouchInput = true;
			}
			else
			{
				m_MouseTouch.wasTouchInput = false;
			}

			// A right button press after the left one overwrites mouseButtonDown, and
			// wasRightMouse records which button started the press; the right button is read only
			// when a mouse is present.
			if(Input.GetMouseButtonDown(0))
			{
				m_MouseTouch.mouseButtonDown = true;
				m_MouseTouch.wasRightMouse = false;
			}
			if(Input.GetMouseButtonUp(0))
			{
				m_MouseTouch.mouseButtonDown = false;
			}

			if(Input.mousePresent)
			{
				if(Input.GetMouseButtonDown(1))
				{
					m_MouseTouch.mouseButtonDown = true;
					m_MouseTouch.wasRightMouse = true;
				}
				if(Input.GetMouseButtonUp(1))
				{
					m_MouseTouch.mouseButtonDown = false;
				}
			}

			// The delta is measured against the position stored last frame, before that position
			// is replaced.
			m_MouseTouch.deltaPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - m_MouseTouch.position;
			m_MouseTouch.position = Input.mousePosition;
			// Began and Ended come only on the frame the button state changes. In between, a held
			// button gives Moved or Stationary, and a released button keeps Ended, although the
			// mouse path is not run then.
			if(m_PreviousMouseButtonDown != m_MouseTouch.mouseButtonDown)
			{
				if(m_MouseTouch.mouseButtonDown)
				{
					m_MouseTouch.phase = TouchPhase.Began;	
				}
				else
				{
					m_MouseTouch.phase = TouchPhase.Ended;	
				}
			}
			else if(m_MouseTouch.mouseButtonDown)
			{
				// The threshold scales with frame time: at 60 fps it is about 0.017 px, so nearly
				// any motion counts as Moved.
				if(m_MouseTouch.deltaPosition.magnitude > 1.0f * Time.unscaledDeltaTime)
				{
					m_MouseTouch.phase = TouchPhase.Moved;
				}
				else
				{
					m_MouseTouch.phase = TouchPhase.Stationary;
				}
			}
		}

		private void HandleSingleFingerGestures()
		{
			try
			{
				TouchProxy touch;
				// This is the same condition Update uses to run the mouse path, so the mouse proxy
				// takes priority over a real touch whenever it applies.
				if(m_MouseTouch.mouseButtonDown || (!m_MouseTouch.mouseButtonDown && m_MouseTouch.mouseButtonDown != m_PreviousMouseButtonDown))
				{
					touch = m_MouseTouch;
				}
				else if(Input.touchCount == 1)
				{
					touch = new TouchProxy(Input.GetTouch(0));
				}
				else
				{
					return;
				}

				switch(touch.phase)
				{
				case TouchPhase.Began:
					
					// Each new press starts from a cleared gesture, with a raycast at the start
					// point and fresh long-touch and swipe state.
					m_CurrentGesture.Reset();
					m_CurrentGesture.startPosition = touch.position;
					m_CurrentGesture.endPosition = touch.position;
					m_CurrentGesture.raycastData = GetTouchRaycastData(touch.position);
					m_CurrentGesture.type = Gesture.Type.TouchStart;
					m_LongTouchTimer = 0;
					m_SwipeDetected = false;

					break;
				case TouchPhase.Stationary:

					// Only stationary frames add time and moved frames do not reset it. With the
					// default 0.25 s at 60 fps, LongTouch is set on about the 16th still frame, as
					// long as no swipe has been detected.
					if(!m_SwipeDetected)
					{
						m_LongTouchTimer += Time.unscaledDeltaTime;
						if(m_LongTouchTimer > m_LongTouchTimeThreshold)
						{
							m_CurrentGesture.type = Gesture.Type.LongTouch;
						}
					}

					break;
				case TouchPhase.Moved:

					m_CurrentGesture.endPosition = touch.position;
					m_CurrentGesture.positionDelta = m_CurrentGesture.endPosition - m_CurrentGesture.startPosition;
					m_CurrentGesture.endDistance = m_CurrentGesture.positionDelta.magnitude;

					// Once the touch gets farther than m_SwipeDistanceThreshold (50 px by default)
					// from its start, it stays a swipe even if it moves back closer.
					if(m_CurrentGesture.endDistance > m_SwipeDistanceThreshold)
					{
						m_SwipeDetected = true;
					}

					break;
				case TouchPhase.Ended:
					
					if(m_SwipeDetected)
					{
						m_CurrentGesture.endPointRaycastData = GetTouchRaycastData(touch.position);
						// The larger axis picks the direction, so a delta of (-80, 30) gives
						// SwipeLeft. When |x| equals |y|, neither branch matches and the type is
						// left as it was.
						if(Mathf.Abs(m_CurrentGesture.positionDelta.x) > Mathf.Abs(m_CurrentGesture.positionDelta.y))
						{
							if(m_CurrentGesture.positionDelta.x < 0)
							{
								m_CurrentGesture.type = Gesture.Type.SwipeLeft;
							}
							else
							{
								m_CurrentGesture.type = Gesture.Type.SwipeRight;
							}
						}
						if(Mathf.Abs(m_CurrentGesture.positionDelta.x) < Mathf.Abs(m_CurrentGesture.positionDelta.y))
						{
							if(m_CurrentGesture.positionDelta.y < 0)
							{
								m_CurrentGesture.type = Gesture.Type.SwipeDown;
							}
							else
							{
								m_CurrentGesture.type = Gesture.Type.SwipeUp;
							}
						}
						m_SwipeDetected = false;
					}
					else if ((m_CurrentGesture.type == Gesture.Type.NONE) || (m_CurrentGesture.type == Gesture.Type.TouchStart))
					{
						if(!touch.wasRightMouse)
						{
							m_CurrentGesture.type = Gesture.Type.Tap;	
						}
					}

					break;
				}
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void HandleTwoFingerGestures()
		{
			try
			{
				
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private bool FindUICamera()
		{
			GameObject uiCameraObj = GameObject.FindGameObjectWithTag("UICamera");
			if(uiCameraObj != null)
			{
				m_UICamera = uiCameraObj.GetComponent<Camera>();
				return true;
			}
			return false;
		}

		public Gesture GetCurrentGesture()
		{
			return m_CurrentGesture;
		}

		public bool GetSwipeDetected()
		{
			return m_SwipeDetected;
		}

		public static GestureManager Instance()
		{
			return s_Instance;
		}

		/// <summary>
		/// Returns a default RaycastHit with no collider when nothing is hit or when UI covers the
		/// pointer.
		/// </summary>
		public RaycastHit GetTouchRaycastData(Vector2 in_TouchPosition, int in_CustomLayermask = 0, bool in_IgnoreUI = false)
		{
			RaycastHit hit = new RaycastHit();
			GetTouchRaycastData(in_TouchPosition, ref hit, in_CustomLayermask, in_IgnoreUI);
			return hit;
		}

		/// <summary>
		/// Raycasts into the collision worlds, considering the current input state. 
		/// </summary>
		/// <returns><c>true</c> if something has been hit, <c>false</c> otherwise</returns>
		/// <param name="in_TouchPosition">Touch coordinates, according to input state</param>
		/// <param name="out_RaycastData">Raycast Data container for the hit.</param>
		/// <param name="in_CustomLayermask">If set, performs the raycast against the given hit layermask</param>
		/// <param name="in_IgnoreUI">If <c>true</c>, performs the raycast even when a UI element is obstructing the path. defaults to <c>false</c></param>
		public bool GetTouchRaycastData(Vector2 in_TouchPosition, ref RaycastHit out_RaycastData, int in_CustomLayermask = 0, bool in_IgnoreUI = false)
		{
			// When UI is under the pointer, false is returned before any raycast, and
			// out_RaycastData is left as it was passed in.
			if(!in_IgnoreUI)
			{
				if(EventSystem.current.IsPointerOverGameObject())
				{
					return false;
				}
			}
			int layer = (in_CustomLayermask == 0) ? DEFAULT_LAYERMASK : in_CustomLayermask;
			// Casts a ray from Camera.main through the screen point, reaching at most 100 units.
			return Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(in_TouchPosition.x, in_TouchPosition.y)), out out_RaycastData, 100, layer);
		}

		public TouchProxy GetMouseTouch()
		{
			return m_MouseTouch;
		}

		public bool IsMouseButtonDown()
		{
			return m_MouseTouch.mouseButtonDown;
		}

		public bool WasMouseButtonDown()
		{
			return m_PreviousMouseButtonDown;
		}

		public Vector2 GetTouchPosition()
		{
			Vector3 tp3 = Input.mousePosition;
			return new Vector2(tp3.x, tp3.y);
		}

		public bool swipeActive
		{
			get
			{
				return m_SwipeDetected;
			}
		}

		public float longTouchThreshold
		{
			get
			{
				return m_LongTouchTimeThreshold;
			}
		}
	}
}
