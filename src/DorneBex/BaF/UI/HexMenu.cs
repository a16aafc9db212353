/*
 * Hosts one pooled layout above a context object and runs its open and close lifecycle. Initialise
 * despawns any current layout instance, records its prefab as the previous layout for back
 * navigation, then spawns, initialises and shows the new one. Open and Close toggle an active
 * flag, play sounds and raise events. LateUpdate keeps the menu at the context object's screen
 * position each frame. Closing despawns the whole menu object to the pool, whether it comes from a
 * tap on any collider, a layout button or the end of a level.
 */
namespace DorneBex.BaF.UI
{
	using UnityEngine;

	public class HexMenu : MonoBehaviour
	{
		[SerializeField]
		private float m_ButtonPopUpInterval;
		private bool m_ActivateMenu;
		private HexMenuContextObject m_ContextObject;
		private HexMenuLayout m_CurrentLayoutInstance;
		private HexMenuLayout m_CurrentLayoutPrefab;
		private HexMenuLayout m_PreviousLayoutPrefab;

		/// <summary>
		/// A non-null value gets this menu as its hexMenu back-reference. Removing the handler
		/// before adding it keeps a single gesture subscription.
		/// </summary>
		public HexMenuContextObject contextObject
		{
			get
			{
				return m_ContextObject;
			}
			set
			{
				m_ContextObject = value;
				if (m_ContextObject != null)
				{
					m_ContextObject.hexMenu = this;
					DorneBex.Utils.Gestures.GestureManager.OnGestureDetected -= OnGestureDetected;
					DorneBex.Utils.Gestures.GestureManager.OnGestureDetected += OnGestureDetected;
				}
			}
		}

		public HexMenuLayout previousLayout
		{
			get
			{
				return m_PreviousLayoutPrefab;
			}
		}

		public HexMenuLayout currentLayout
		{
			get
			{
				return m_CurrentLayoutPrefab;
			}
		}

		public event DelegateHexMenuOpened OnHexMenuOpened;
		public event DelegateHexMenuClosed OnHexMenuClosed;

		private void OnEnable()
		{
			DorneBex.Utils.Gestures.GestureManager.OnGestureDetected -= OnGestureDetected;
			DorneBex.Utils.Gestures.GestureManager.OnGestureDetected += OnGestureDetected;
			Game.Level.OnLevelCompleted -= OnLevelEnded;
			Game.Level.OnLevelCompleted += OnLevelEnded;
			Game.Level.OnLevelFailed -= OnLevelEnded;
			Game.Level.OnLevelFailed += OnLevelEnded;
		}

		private void LateUpdate()
		{
			UpdatePosition();
		}

		private void OnDisable()
		{
			Game.Level.OnLevelCompleted -= OnLevelEnded;
			Game.Level.OnLevelFailed -= OnLevelEnded;
			DorneBex.Utils.Gestures.GestureManager.OnGestureDetected -= OnGestureDetected;
			Game.Level.OnLevelCompleted -= Close;
			Game.Level.OnLevelFailed -= Close;
		}

		public bool Initialise(HexMenuLayout in_Layout, HexMenuContextObject in_ContextObject)
		{
			if (in_Layout == null)
			{
				return false;
			}
			// previousLayout changes only when a layout is already shown, so the first Initialise
			// on a fresh menu leaves it as it was.
			if (m_CurrentLayoutInstance != null)
			{
				DorneBex.Utils.ObjectPooling.ObjectPool.Despawn(m_CurrentLayoutInstance.gameObject);
				m_CurrentLayoutInstance = null;
				m_PreviousLayoutPrefab = m_CurrentLayoutPrefab;
			}
			m_CurrentLayoutPrefab = in_Layout;
			// Writes the field directly and skips the setter's back-reference and gesture
			// subscription.
			m_ContextObject = in_ContextObject;
			m_CurrentLayoutInstance = DorneBex.Utils.ObjectPooling.ObjectPool.Spawn<HexMenuLayout>(m_CurrentLayoutPrefab);
			m_CurrentLayoutInstance.transform.SetParent(transform, false);
			m_CurrentLayoutInstance.transform.localPosition = Vector3.zero;
			m_CurrentLayoutInstance.transform.localScale = Vector3.one;
			var success = m_CurrentLayoutInstance.Initialise(this, in_ContextObject);
			// Show runs after the layout's Initialise, so buttons that a layout hides there are
			// skipped by the open animation.
			m_CurrentLayoutInstance.Show();
			return success;
		}

		private void UpdatePosition()
		{
			if (m_ContextObject != null)
			{
				// WorldToScreenPoint gives pixel coordinates, which are used directly as the
				// RectTransform position.
				var screenPos = Camera.main.WorldToScreenPoint(m_ContextObject.transform.position);
				var tf = GetComponent<Transform>() as RectTransform;
				tf.position = screenPos;
			}
		}

		public void Open()
		{
			// The flag makes repeated Open or Close calls do nothing, so no sound plays and no
			// event is raised a second time.
			if (!m_ActivateMenu)
			{
				AnimateHexMenu(true, true);
			}
		}

		public void Close()
		{
			Close(true);
		}

		private void Close(bool in_PlaySound)
		{
			if (m_ActivateMenu)
			{
				AnimateHexMenu(false, in_PlaySound);
			}
		}

		private void AnimateHexMenu(bool in_Enable, bool in_PlaySound)
		{
			m_ActivateMenu = in_Enable;
			if (in_PlaySound)
			{
				if (m_ActivateMenu)
				{
					Audio.AudioManager.PlaySound(Audio.SoundType.UI_HexMenu_Open, false, 1.0f);
				}
				else
				{
					Audio.AudioManager.PlaySound(Audio.SoundType.UI_HexMenu_Close, false, 1.0f);
				}
			}
			if (!in_Enable)
			{
				if (OnHexMenuClosed != null)
				{
					OnHexMenuClosed(this);
				}
				// Closed listeners run before the despawn.
				DorneBex.Utils.ObjectPooling.ObjectPool.Despawn(gameObject);
			}
			else
			{
				if (OnHexMenuOpened != null)
				{
					OnHexMenuOpened(this);
				}
			}
		}

		public delegate void DelegateHexMenuClosed(HexMenu in_Menu);

		public delegate void DelegateHexMenuOpened(HexMenu in_Menu);

		private void OnLevelEnded()
		{
			try
			{
				Game.Level.OnLevelCompleted -= Close;
				Game.Level.OnLevelFailed -= Close;
				// When a level ends, the menu closes without a sound.
				Close(false);
			}
			catch (System.Exception exception)
			{
				Utils.ExceptionHandler.HandleException(exception);
			}
		}

		private void OnGestureDetected(Utils.Gestures.Gesture in_Gesture)
		{
			try
			{
				// A tap that hits any collider closes the menu, unless the script sequence forbids
				// the CloseHexMenu interaction.
				if (in_Gesture.type == Utils.Gestures.Gesture.Type.Tap && in_Gesture.raycastData.collider != null)
				{
					if (ScriptSequence.ScriptSequenceManager.ValidateInteraction(ScriptSequence.InteractionType.CloseHexMenu, new ScriptSequence.InteractionData()))
					{
						this.Close();
					}
				}
			}
			catch (System.Exception exception)
			{
				Utils.ExceptionHandler.HandleException(exception);
			}
		}
	}
}
