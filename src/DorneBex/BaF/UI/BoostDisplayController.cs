/*
 * Shows a screen-space water boost indicator over the building it is attached to while the level
 * is boosted. Level's boost-start and boost-end events show and hide it. The building's
 * OnUnitUpgrade event also hides it. Update places the indicator each frame while it is active.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.BaF.Config;
using DorneBex.Utils;

namespace DorneBex.BaF.UI {
	public class BoostDisplayController : MonoBehaviour {
		[SerializeField]
		private Vector3 m_Offset;

		/// <summary>
		/// Created lazily through GUIManager on the first boost and reused afterwards by toggling
		/// it active.
		/// </summary>
		private GameObject m_UIPrefabInstance;
		private RectTransform m_InstanceTransform;

		private bool m_Active = false;

		void OnEnable () {
			Level.OnBoostStarted -= OnBoostStart;
			Level.OnBoostStarted += OnBoostStart;
			Level.OnBoostEnded -= OnBoostEnd;
			Level.OnBoostEnded += OnBoostEnd;
			GetComponent<Building>().OnUnitUpgrade -= OnBuildingDestroyed;
			GetComponent<Building>().OnUnitUpgrade += OnBuildingDestroyed;
			
			// Catches up on a boost that was already running before this component was enabled.
			if ( Level.Instance().IsBoosted() ) {
				OnBoostStart();
			}
		}

		void OnDisable () {
			Level.OnBoostStarted -= OnBoostStart;
			Level.OnBoostEnded -= OnBoostEnd;
			GetComponent<Building>().OnUnitUpgrade -= OnBuildingDestroyed;

			if ( m_UIPrefabInstance != null ) {
				m_UIPrefabInstance.SetActive( false );
			}

			m_Active = false;
		}

		void Update () {
			if ( !m_Active ) {
				return;
			}

			// figure out where to place the boost indicator
			m_InstanceTransform.position = Camera.main.WorldToScreenPoint( transform.position ) + m_Offset;
		}

		public void OnBoostStart () {
			try {
				m_Active = true;

				// The first boost creates the indicator and caches its RectTransform, which Update
				// needs.
				if ( m_UIPrefabInstance == null ) {
					m_UIPrefabInstance = GUIManager.Instance().CreateWaterBoostIndicator().gameObject;
					m_InstanceTransform = m_UIPrefabInstance.GetComponent<RectTransform>();
				} else {
					m_UIPrefabInstance.SetActive( true );
				}
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}

		public void OnBoostEnd () {
			try {
				m_Active = false;

				if ( m_UIPrefabInstance != null ) {
					m_UIPrefabInstance.SetActive( false );
				}
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}

		/// <summary>
		/// Wired to the building's OnUnitUpgrade event, so an upgrade hides the indicator just as
		/// the end of a boost does.
		/// </summary>
		public void OnBuildingDestroyed ( Unit in_Unit, Unit in_NewUnit ) {
			try {
				OnBoostEnd();
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}
	}
}
