/*
 * A HUD marker that tracks an enemy spawner. When the spawner is on screen the marker sits over
 * it; otherwise it is pinned to the screen edge along the direction from the centre. The position
 * is then kept inside a margin, pulled back from any 2D collider hit between the UI root and that
 * spot, and smoothed. An arrow turns toward the spawner, and a radial fill shows the countdown to
 * the next wave or sub-wave. Initialise must be called first to wire wave and spawner events and
 * cache the child content, canvas group, UI root and Animator. SetState drives the Animator
 * triggers, and visibility also depends on the feature unlock and HUD visibility.
 */
using System;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using SuperSplines;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{	
	public class WaveIndicatorController : MonoBehaviour 
	{
		public enum State
		{
			Hidden,
			WaitingForWave,
			IncomingWaveWarning,
			WaveActive
		}
	
		[SerializeField]
		private Image 			m_TimerFillImage;

		[SerializeField]
		private Image			m_ArrowImage;
		
		[SerializeField]
		private Text			m_CurrentWaveCountLabel;
		
		[SerializeField]
		private Text			m_TotalWaveCountLabel;

		[SerializeField]
		private LayerMask		m_LayerMask;

		[SerializeField]
		private WavePreviewController m_WavePreview;

		[SerializeField]
		private float			m_PositionSmoothing = 3.0f;

		private EnemySpawner 	m_TargetSpawnPoint;

		private RectTransform 	m_Indicator;

		private Vector3			m_Position;

		private WaveLogic		m_WaveLogic;

		private	Vector3			m_TargetPosition;

		private	Animator		m_Animator;

		/// <summary>
		/// Starts as Hidden, the first enum value, so Update does nothing until SetState picks
		/// another state.
		/// </summary>
		private State			m_State;

		private RectTransform	m_UIRoot;

		private bool			m_IsUnlocked;

		private	bool			m_IsVisible;

		private	CanvasGroup		m_CanvasGroup;
		
		#region Unity

		void Update()
		{
			if(m_State != State.Hidden)
			{
				UpdateContent();
				UpdatePosition();
				UpdateWavePreviewPosition();
				UpdateArrow();
			}
		}
		
		#endregion
		
		#region Handlers
		
		private void OnEnable()
		{
			GameHUD.OnVisibilityChanged -= HandleGameHUDVisibilityChanged;
			GameHUD.OnVisibilityChanged += HandleGameHUDVisibilityChanged;
			
			PersistenceManager.OnFeatureUnlocked -= HandleFeatureUnlocked;
			PersistenceManager.OnFeatureUnlocked += HandleFeatureUnlocked;
			
			Level.OnLevelCompleted -= HandleLevelCompleted;
			Level.OnLevelCompleted += HandleLevelCompleted;
		}
		
		private void OnDisable() 
		{
			GameHUD.OnVisibilityChanged -= HandleGameHUDVisibilityChanged;
			PersistenceManager.OnFeatureUnlocked -= HandleFeatureUnlocked;

			m_TargetSpawnPoint.OnSpawnerDisabled -= HandleSpawnerDisabled;
			
			Level.OnLevelCompleted -= HandleLevelCompleted;
		}
		
		#endregion

		#region Functions
		
		public void Initialise(WaveLogic in_WaveLogic, EnemySpawner in_SpawnPoint)
		{
			// When the feature is still locked, the content stays inactive regardless of HUD
			// visibility until HandleFeatureUnlocked.
			m_IsUnlocked = PersistenceManager.IsFeatureUnlocked(FeatureType.WaveIndicator);
			
			m_TargetSpawnPoint  = in_SpawnPoint;
			m_Indicator 		= transform.FindChild("WaveIndicatorContent").GetComponent<RectTransform>();
			
			if (m_IsUnlocked)
			{
				m_Indicator.gameObject.SetActive(GameHUD.isVisible);
			}
			else
			{
				m_Indicator.gameObject.SetActive(false);
			}

			m_CanvasGroup = GetComponentInChildren<CanvasGroup>(true);
			m_CanvasGroup.blocksRaycasts = false;

			m_WaveLogic = in_WaveLogic;
			m_WaveLogic.OnWaveCompleted -= OnWaveCompleted;
			m_WaveLogic.OnWaveCompleted += OnWaveCompleted;

			m_WaveLogic.OnWaveStarted -= OnWaveStarted;
			m_WaveLogic.OnWaveStarted += OnWaveStarted;

			in_SpawnPoint.OnSpawnerDisabled -= HandleSpawnerDisabled;
			in_SpawnPoint.OnSpawnerDisabled += HandleSpawnerDisabled;

			m_UIRoot = GameObject.Find("_UIRoot").transform as RectTransform;

			UpdateWaveCount();

			// The preview starts with the first wave, and only when the wave list is not empty.
			if (m_WaveLogic.waveCount > 0)
			{
				m_WavePreview.Initialise(m_WaveLogic, m_WaveLogic.waves[0], in_SpawnPoint);
			}
			
			m_Animator 			= GetComponent<Animator>();
		}

		private void UpdateContent()
		{
			if(Level.Instance().running)
			{
				switch(m_WaveLogic.state)
				{
					case WaveLogic.State.Spawning:
					{
						break;
					}
					case WaveLogic.State.WaitingForWave:
					{
						// Fill rises as time runs out, e.g. 0.25 of the wait remaining gives a
						// 0.75 fill.
						m_TimerFillImage.fillAmount = 1.0f - m_WaveLogic.timeToNextWaveNormalized;
						if (m_WaveLogic.timeToNextWave <= 10.0f)
						{
							// The trigger is set again every frame for the last 10 seconds of the
							// wait.
							m_Animator.SetTrigger("Warning");
						}

						break;
					}
					case WaveLogic.State.WaitingForSubwave:
					{
						m_TimerFillImage.fillAmount = 1.0f - m_WaveLogic.timeToNextSubwaveNormalized;
						break;
					}
				}
			}
		}

		private void UpdateArrow()
		{
			if (m_TargetSpawnPoint != null)
			{
				Vector3 worldPos = m_TargetSpawnPoint.transform.position;
				Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
				Vector3 inScreenPos = screenPos - m_Indicator.position;
				inScreenPos = inScreenPos.normalized;
				// Depth is dropped after normalising, so the arrow only turns within the screen
				// plane.
				inScreenPos.z = 0.0f;
				m_ArrowImage.transform.up = inScreenPos;
				// The arrow orbits 85 px at a 1920-wide reference, scaled by screen width, e.g.
				// about 56.7 px at 1280 wide.
				m_ArrowImage.transform.position = m_Indicator.position + inScreenPos * 85 * Screen.width / 1920.0f;
			}
		}

		private void UpdatePosition()
		{
			if (m_TargetSpawnPoint != null)
			{
				// The target point is shifted one world unit along -x from the spawner.
				Vector3 targetPos 				= m_TargetSpawnPoint.transform.position + new Vector3(-1.0f, 0.0f, 0.0f);
				// Subtracting 0.5 centres viewport coordinates, so the visible screen spans
				// -0.5..0.5 on both axes.
				Vector3 viewpoint 				= Camera.main.WorldToViewportPoint(targetPos) - new Vector3(0.5f, 0.5f);
				Vector3 displayScreenPos 		= Vector3.zero;

				// The point counts as on screen only inside those bounds and in front of the
				// camera (z >= 0).
				if (viewpoint.x > -0.5f && viewpoint.x < 0.5f && viewpoint.y > -0.5f && viewpoint.y < 0.5f && viewpoint.z >= 0)
				{
					displayScreenPos = Camera.main.WorldToScreenPoint(targetPos);
				}
				else
				{
					float gradient = 0.0f;

					if (viewpoint.x != 0)
					{
						gradient = viewpoint.y / viewpoint.x;
					}

					// On an exact diagonal the method returns early, leaving the marker where it
					// was this frame.
					if (Mathf.Abs(gradient) == 1)
					{
						return;
					}

					// Behind the camera the projection is mirrored, so x and y are flipped back
					// before picking an edge.
					if (viewpoint.z < 0)
					{
						viewpoint.x *= -1;
						viewpoint.y *= -1;
					}

					// m_Position is scratch space for the edge point in centred screen units. If x
					// and y are both 0, neither branch runs and it stays at the screen centre.
					m_Position = Vector3.zero;

					// Mostly vertical: pin to the top or bottom edge. E.g. (0.2, 0.8) gives
					// gradient 4 and position (0.125, 0.5), which is (1200, 1080) on a 1920x1080
					// screen.
					if (Mathf.Abs(viewpoint.y) > Mathf.Abs(viewpoint.x))
					{
						float x = 1.0f;
						if (viewpoint.y != 0)
						{
							x = viewpoint.y / Mathf.Abs(viewpoint.y);
						}
						
						if (viewpoint.z < 0)
						{
							x = -1.0f;
						}

						// The gradient check covers x == 0, where the point lies straight above or
						// below the centre.
						m_Position.x = (gradient != 0 ? (0.5f / gradient) : 0) * x;
						m_Position.y = 0.5f * x;
					}

					// Mostly horizontal: pin to the left or right edge. E.g. (-1.0, 0.3) gives
					// gradient -0.3 and position (-0.5, 0.15), which is (0, 702) on 1920x1080.
					if (Mathf.Abs(viewpoint.y) < Mathf.Abs(viewpoint.x))
					{
						float y = 1.0f;
						if (viewpoint.x != 0)
						{
							y = viewpoint.x / Mathf.Abs(viewpoint.x);
						}
						
						m_Position.x = 0.5f * y;
						m_Position.y = gradient * m_Position.x;
					}

					displayScreenPos 			= new Vector3(m_Position.x * Screen.width, m_Position.y * Screen.height, 0);
					displayScreenPos.Set(displayScreenPos.x + 0.5f * Screen.width, displayScreenPos.y + 0.5f * Screen.height, displayScreenPos.z);
				}

				const float indicatorPadding 	= 40.0f;		
				// The margin is half the indicator width plus 40 px, scaled by width/1920. E.g. a
				// 100-wide indicator gives 90 px at 1920 and 60 px at 1280.
				float radius 					= m_Indicator.rect.width * 0.5f + indicatorPadding;
				float screenRatio 				= Screen.width / 1920.0f;
				radius 							*= screenRatio;
				displayScreenPos.x 				= Mathf.Max(radius, Mathf.Min(displayScreenPos.x, Screen.width - radius));
				displayScreenPos.y 				= Mathf.Max(radius, Mathf.Min(displayScreenPos.y, Screen.height - radius));
				// Masked 2D colliders between the UI root and the target spot block the marker, so
				// it is placed 1.25 radii back from the hit along that line.
				RaycastHit2D hit 				= Physics2D.Linecast(new Vector2(m_UIRoot.transform.position.x, m_UIRoot.transform.position.y), displayScreenPos, m_LayerMask.value);
				if (hit.collider != null)
				{
					Vector3 barDirection 		= displayScreenPos - m_UIRoot.transform.position;
					barDirection.z 				= 0.0f;
					barDirection.Normalize();
					displayScreenPos 			= hit.point - new Vector2(barDirection.x, barDirection.y) * radius * 1.25f;
				}

				// Unscaled time keeps the smoothing running while the time scale is changed. At 60
				// fps with smoothing 3, each frame covers 5% of the remaining gap.
				m_Indicator.position = Vector3.Lerp(m_Indicator.position, displayScreenPos, Time.unscaledDeltaTime * m_PositionSmoothing);
			}
		}

		private void UpdateWavePreviewPosition()
		{
		}

		private void UpdateWaveCount()
		{
			if (m_WaveLogic != null)
			{
				// The stored index is zero-based, so one is added for display.
				m_CurrentWaveCountLabel.text = (m_WaveLogic.currentWaveIndex + 1).ToString();
				m_TotalWaveCountLabel.text = m_WaveLogic.maxNumberOfWaves.ToString();
			}
			else
			{
				m_CurrentWaveCountLabel.text = "0";
				m_TotalWaveCountLabel.text = "0";
			}
		}

		public void SetState(State in_State)
		{
			if (m_State != in_State)
			{
				// While the spawner is disabled, no state change is applied at all.
				if (m_TargetSpawnPoint.IsSpawnerDisabled)
				{
					return;
				}

				// Clearing all five triggers first stops a trigger left from an earlier state from
				// firing after this transition.
				m_Animator.ResetTrigger("Hide");
				m_Animator.ResetTrigger("Reset");
				m_Animator.ResetTrigger("Show");
				m_Animator.ResetTrigger("Warning");
				m_Animator.ResetTrigger("WaveStarted");
				
				m_State 				= in_State;
				m_IsVisible 			= m_State != State.Hidden;
				// A hidden marker stops blocking raycasts, so clicks pass through it.
				m_CanvasGroup.blocksRaycasts = m_IsVisible;
				
				switch(m_State)
				{
					case State.Hidden:
					{
						m_Animator.SetTrigger("Hide");
						break;
					}
					case State.WaitingForWave:
					{
						m_Animator.SetTrigger("Reset");
						m_Animator.SetTrigger("Show");
						break;
					}
					case State.IncomingWaveWarning:
					{
						m_Animator.SetTrigger("Warning");
						break;
					}
					case State.WaveActive:
					{
						m_TimerFillImage.fillAmount = 1;
						m_Animator.SetTrigger("Warning");
						m_Animator.SetTrigger("WaveStarted");
						break;
					}
				}
			}
		}

		private void HandleSpawnerDisabled()
		{
			SetState(State.Hidden);
		}

		#endregion
		
		#region Buttons
		
		public void OnClick()
		{
			// Preview input needs a visible marker and at least one configured wave.
			if (m_IsVisible && m_WaveLogic.waveCount > 0)
			{
				m_WavePreview.Toggle();
			}
		}

		public void OnPointerDown()
		{
			if (m_IsVisible && m_WaveLogic.waveCount > 0)
			{
				m_WavePreview.Show();
			}
		}

		public void OnPointerUp()
		{
			// Hides on release regardless of state, ending the press-and-hold preview.
			m_WavePreview.Hide();
		}

		#endregion

		#region Callbacks
		
		private void OnWaveStarted(int in_Wave)
		{
			try
			{

			}
			catch(System.Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}
		
		private void OnWaveCompleted(int in_Wave)
		{
			try
			{
				// Refreshes the count and preview only while the completed wave number is below
				// the maximum.
				if (in_Wave < m_WaveLogic.maxNumberOfWaves)
				{
					UpdateWaveCount();
					m_WavePreview.Initialise(m_WaveLogic, m_WaveLogic.currentWaveConfig, m_TargetSpawnPoint);
				}
			}
			catch(System.Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}

		private void HandleGameHUDVisibilityChanged(bool in_Visible)
		{
			// Until the feature is unlocked, HUD visibility changes are ignored and the content
			// stays hidden.
			if (!m_IsUnlocked)
			{
				return;
			}
			
			if (m_Indicator != null)
			{
				m_Indicator.gameObject.SetActive(in_Visible);
			}
		}

		private void HandleFeatureUnlocked(FeatureType in_Type)
		{
			if (in_Type == FeatureType.WaveIndicator)
			{
				m_IsUnlocked = true;
				// Shows the content right away as if the HUD had just become visible.
				HandleGameHUDVisibilityChanged(true);
			}
		}
		
		private void HandleLevelCompleted()
		{
			if (m_State != State.Hidden)
			{
				if (m_WavePreview != null)
				{
					m_WavePreview.Hide();
				}
				
				// Plays the hide animation without changing m_State, so Update keeps positioning
				// the marker.
				m_Animator.SetTrigger("Hide");
			}
		}
		
		#endregion
	}
}
