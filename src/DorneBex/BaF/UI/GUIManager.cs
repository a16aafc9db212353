/*
 * Central UI manager for a single canvas, reached through the static Instance. It spawns pooled or
 * instantiated UI elements such as hex menus, health bars, blimps, indicators and the game HUD,
 * and parents them to the canvas or to its parent. It keeps track of a single open hex menu, ties
 * the tile marker to it, and raises static opened and closed events. Level events create the HUD
 * on load, and on unload they return its children to the pool.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;
using UnityEngine.UI;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.UI {
	public class GUIManager : MonoBehaviour {
		public delegate void DelegateHexMenuOpened(HexMenu in_HexMenu);
		public delegate void DelegateHexMenuClosed();
		public static event DelegateHexMenuOpened OnHexMenuOpened;
		public static event DelegateHexMenuClosed OnHexMenuClosed;

		[SerializeField]
		private RectTransform m_GameHUDPrefab = null;
		[SerializeField]
		private HexMenu m_HexMenuPrefab = null;
		[SerializeField]
		private HealthBarController m_HealthBarPrefab = null;
		[SerializeField]
		private BlimpController m_BlimpPrefab = null;
		[SerializeField]
		private WaveInfoWindowController m_WaveInfoWindowPrefab = null;
		[SerializeField]
		private TouchGestureVisualization m_TouchGestureVisPrefab = null;
		[SerializeField]
		private RectTransform m_TutorialHighlightPrefab = null;
		[SerializeField]
		private RectTransform m_WaterBoostIndicatorPrefab = null;
		[SerializeField]
		private UnityEngine.UI.Image m_CrosshairPrefab = null;
		[SerializeField]
		private WaveIndicatorController m_WaveIndicatorPrefab = null;

		private Transform m_TileMarker = null;

		/// <summary>
		/// Only the first instance created is stored; later copies disable themselves in Awake.
		/// </summary>
		private static GUIManager g_Instance = null;

		private HexMenu m_ActiveMenu;

		private RectTransform m_GameHUDInstance;

		/// <summary>
		/// Set by HandleWavePreviewToggled and cleared on the next Update, so it blocks OpenHexMenu
		/// only until then.
		/// </summary>
		bool m_WavePreviewToggled = false;

		private Canvas m_UICanvas;

		private Vector2 m_Scaling;

		public static GUIManager Instance() {
			return g_Instance;
		}

		void Awake() {
			if ( g_Instance == null ) {
				// first instantiation
				g_Instance = this;
				GetUIObjects();
			} else {
				// previous instantiation exists/level reloaded
				enabled = false;
			}
		}

		void OnEnable () {
			Level.OnTileSelected -= OnTileSelected;
			Level.OnTileSelected += OnTileSelected;
			Level.OnLevelLoaded -= OnLevelLoaded;
			Level.OnLevelLoaded += OnLevelLoaded;
			Level.OnLevelUnloaded -= OnLevelUnloaded;
			Level.OnLevelUnloaded += OnLevelUnloaded;
		}

		void OnDisable () {
			Level.OnTileSelected -= OnTileSelected;
			Level.OnLevelLoaded -= OnLevelLoaded;
			Level.OnLevelUnloaded -= OnLevelUnloaded;
		}

		void Update () {
			if ( m_UICanvas == null ) {
				// Fetches the canvas again if it has been lost, for example after a scene change.
				GetUIObjects();
			}

			if ( m_WavePreviewToggled ) {
				m_WavePreviewToggled = false;
			}
		}

		void OnLevelWasLoaded ( int in_Level ) {
			try {
				// Cleanup stray Tutorial Highlights
				GameObject[] tutorialHighlights = GameObject.FindGameObjectsWithTag( "TutorialHighlight" );

				for ( int i = 0; i < tutorialHighlights.Length; ++i ) {
					Destroy( tutorialHighlights[i] );
				}
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}

		public void AddOnTop ( RectTransform in_UIElement ) {
			// SetParent keeps the world position, so the local position and scale are reset
			// afterwards to center the element at unit scale. Because it becomes the last sibling,
			// it draws above its siblings.
			in_UIElement.SetParent( m_UICanvas.transform );
			in_UIElement.SetAsLastSibling();
			in_UIElement.localPosition = Vector3.zero;
			in_UIElement.localScale = Vector3.one;
		}

		public void AddOnBottom ( RectTransform in_UIElement ) {
			in_UIElement.SetParent( m_UICanvas.transform );
			// As the first sibling, the element draws behind every other child of the canvas.
			in_UIElement.SetAsFirstSibling();
			in_UIElement.localPosition = Vector3.zero;
			in_UIElement.localScale = Vector3.one;
		}

		private void GetUIObjects() {
			m_UICanvas = GetComponent<Canvas>();
			m_GameHUDInstance = transform.FindChild( "GameHUD" ) as RectTransform;
		}
		
		public HexMenu OpenHexMenu ( HexMenuLayout in_Layout, HexMenuContextObject in_ContextObject ) {
			// check if the wave preview was toggled this frame (if it was, abort this function without doing anything at all)
			if ( m_WavePreviewToggled ) {
				return null;
			}

			// check if another menu is open
			if ( MenuManager.Instance() != null && MenuManager.Instance().GetActiveMenuID() != MenuID.NONE ) {
				return null;
			}

			// Attach tile marker
			if ( in_ContextObject.GetComponent<MobileUnit>() == null ) {
				// Mobile units get no tile marker. The marker is shown before the Dung Beetle
				// check, so it stays visible when that check returns null.
				Level.Instance().ShowTileMarker( in_ContextObject.transform.position );
			}

			// Special case for Dung Beetle
			if ( DungBeetleBallButtonController.IsDungBeetleSelected() ) {
				return null;
			}

			// close currently open one
			if ( m_ActiveMenu != null ) {
				// Unsubscribing before Close keeps the old menu's close callback from hiding the
				// tile marker that was just placed for the new context.
				m_ActiveMenu.OnHexMenuClosed -= HandleOnHexMenuClosed;
				m_ActiveMenu.Close();
			}
			
			// open a new one from prefab
			m_ActiveMenu = ObjectPool.Spawn( m_HexMenuPrefab );
			// Passing false makes the menu keep its local layout values instead of its world
			// position when it joins the canvas.
			m_ActiveMenu.transform.SetParent( m_UICanvas.transform, false );
			m_ActiveMenu.transform.localScale = Vector3.one;
			bool _Success = m_ActiveMenu.Initialise( in_Layout, in_ContextObject );

			if ( _Success ) {
				m_ActiveMenu.Open();
				m_ActiveMenu.OnHexMenuClosed += HandleOnHexMenuClosed;

				// broadcast the HexMenu opening event
				if ( OnHexMenuOpened != null ) {
					OnHexMenuOpened( m_ActiveMenu );
				}

				return m_ActiveMenu;
			} else {
				// A failed Initialise sends the menu straight back to the pool, so no half-set-up
				// menu remains tracked.
				ObjectPool.Despawn( m_ActiveMenu.gameObject );
				m_ActiveMenu = null;

				return null;
			}
		}

		public void CloseHexMenu () {
			if ( m_ActiveMenu != null ) {
				// m_ActiveMenu is not cleared here; HandleOnHexMenuClosed does that when the menu
				// raises its closed event.
				m_ActiveMenu.Close();
			}
		}
		
		public RectTransform CreateWaterBoostIndicator () {
			// Spawned under the canvas and then moved to the canvas's parent, so the indicator
			// sits outside the canvas and draws after the canvas's siblings there.
			RectTransform _Instance = ObjectPool.Spawn( m_WaterBoostIndicatorPrefab.gameObject, m_UICanvas.transform ).GetComponent<RectTransform>();
			_Instance.SetParent( m_UICanvas.transform.parent );
			_Instance.SetAsLastSibling();
			_Instance.localPosition = Vector3.zero;
			_Instance.localScale = Vector3.one;

			return _Instance;
		}

		public RectTransform CreateTutorialHighlight ( Vector3 in_Position ) {
			RectTransform _Instance = ObjectPool.Spawn( m_TutorialHighlightPrefab.gameObject, m_UICanvas.transform ).GetComponent<RectTransform>();
			_Instance.SetParent( m_UICanvas.transform.parent );
			_Instance.SetAsLastSibling();
			_Instance.localPosition = Vector3.zero;
			_Instance.localScale = Vector3.one;
			// The position is in world space and is set after the local reset, so it overrides the
			// zeroed local position.
			_Instance.position = in_Position;

			return _Instance;
		}

		public TouchGestureVisualization CreateTouchGestureVisualization () {
			TouchGestureVisualization _Instance = ObjectPool.Spawn( m_TouchGestureVisPrefab.gameObject, m_UICanvas.transform ).GetComponent<TouchGestureVisualization>();
			AddOnTop( _Instance.GetComponent<RectTransform>() );
			return _Instance;
		}

		public HealthBarController CreateHealthBar ( Unit in_Unit, HealthBarController in_Prefab ) {
			HealthBarController _Instance = ObjectPool.Spawn( in_Prefab.gameObject, m_UICanvas.transform ).GetComponent<HealthBarController>();
			_Instance.transform.localScale = Vector3.one;
			_Instance.Initialise( in_Unit );
			return _Instance;
		}

		public BlimpController CreateBlimp ( Vector3 in_Position, string in_Text ) {
			return CreateBlimp( in_Position, in_Text, new Color( 1f, 1f, 1f, 1f ), new Color( 0f, 0f, 0f, 1f ) );
		}

		public BlimpController CreateBlimp ( Vector3 in_Position, string in_Text, Color in_Color, Color in_OutlineColor ) {
			return CreateBlimp( in_Position, in_Text, in_Color, in_OutlineColor, 50 );
		}

		public BlimpController CreateBlimp ( Vector3 in_Position, string in_Text, Color in_Color, Color in_OutlineColor, int in_FontSize ) {
			BlimpController _Instance = ObjectPool.Spawn( m_BlimpPrefab.gameObject, m_UICanvas.transform ).GetComponent<BlimpController>();
			_Instance.transform.localScale = Vector3.one;
			_Instance.Initialise( in_Position, in_Text, in_Color, in_OutlineColor, in_FontSize );
			return _Instance;
		}

		public WaveInfoWindowController CreateWaveInfoWindow ( WaveConfig in_WaveConfig, Vector3 in_ReferenceWorldPosition ) {
			// Only one wave info window may exist at a time; if one is already found, the caller
			// gets null and must handle it.
			if ( FindObjectOfType<WaveInfoWindowController>() == null ) {
				WaveInfoWindowController _Instance = Instantiate<WaveInfoWindowController>( m_WaveInfoWindowPrefab );
				_Instance.transform.localScale = Vector3.one;
				_Instance.GetComponent<RectTransform>().SetParent( m_UICanvas.transform );
				_Instance.Initialise( in_WaveConfig, in_ReferenceWorldPosition );

				return _Instance;
			} else {
				return null;
			}
		}

		public WaveIndicatorController CreateWaveIndicator ( WaveLogic in_WaveLogic, EnemySpawner in_EnemySpawner ) {
			WaveIndicatorController _Instance = Instantiate<WaveIndicatorController>( m_WaveIndicatorPrefab );
			AddOnBottom( _Instance.GetComponent<RectTransform>() );
			_Instance.transform.localScale = Vector3.one;
			_Instance.Initialise( in_WaveLogic, in_EnemySpawner );

			return _Instance;
		}

		public Image CreateCrosshair () {
			Image _Instance = Instantiate<Image>( m_CrosshairPrefab );
			_Instance.rectTransform.SetParent( m_UICanvas.transform );
			_Instance.rectTransform.localScale = Vector3.one;

			return _Instance;
		}

		public void SetHUDVisible ( bool in_Value ) {
			if ( m_GameHUDInstance != null ) {
				m_GameHUDInstance.gameObject.SetActive( in_Value );
			}
		}

		private void OnTileSelected ( HexTile in_Tile, AxialCoords in_TileCoords ) {
			try {
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}

		private void OnLevelLoaded () {
			try {
				// Spawn game specific HUD
				if ( m_GameHUDInstance == null ) {
					m_GameHUDInstance = Instantiate( m_GameHUDPrefab );
					AddOnTop( m_GameHUDInstance );
					// Zero offsets put the HUD's edges exactly on its anchors.
					m_GameHUDInstance.offsetMin = new Vector2( 0f, 0f );
					m_GameHUDInstance.offsetMax = new Vector2( 0f, 0f );
				}
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}

		private void OnLevelUnloaded () {
			try {
				// Children are despawned from last to first because each despawn can remove a
				// child and shift the indices of the ones after it.
				for ( int i = transform.childCount - 1; i >= 0; --i ) {
					ObjectPool.Despawn( transform.GetChild( i ).gameObject );
				}

				// Clearing the reference lets the next OnLevelLoaded create a new HUD.
				m_GameHUDInstance = null;
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}

		private void HandleOnHexMenuClosed ( HexMenu in_Menu ) {
			try {
				// make sure that we check the right instance
				if ( in_Menu == m_ActiveMenu ) {
					m_ActiveMenu = null;
				}

				Level.Instance().HideTileMarker();

				// broadcast the HexMenu closing event
				if ( OnHexMenuClosed != null ) {
					OnHexMenuClosed();
				}
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}

		public void HandleWavePreviewToggled () {
			m_WavePreviewToggled = true;
		}

		public Vector2 GetScaling () {
			return m_Scaling;
		}

		public bool IsHexMenuOpen () {
			return ( m_ActiveMenu != null );
		}
	}
}
