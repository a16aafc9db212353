/*
 * Lets a scene object (a hex tile, a bee hive, or otherwise a tower) open a hex menu when it is
 * tapped or selected as a tile. Opening first checks a static table of enabled types, then asks
 * the script sequence whether the matching open interaction is allowed, then asks the GUI manager
 * to open the configured layout and records the returned menu. While a menu is recorded, the
 * object does not open another. The GUI manager's close event clears that record.
 * ResetEnabledObjectTypes has to run before any toggle, because the table starts null.
 */
namespace DorneBex.BaF.UI
{
	using System.Collections.Generic;
	using UnityEngine;
	using Utils;
	using Utils.ObjectPooling;
	using Game;
	using ScriptSequence;

	public class HexMenuContextObject : MonoBehaviour
	{
		public enum ContextObjectType
		{
			Hextile = 0,
			Tower,
			Hive
		}

		public delegate void DelegateContextObjectSelected(HexMenuContextObject in_ContextObject);

		public delegate void DelegateContextObjectDeselected(HexMenuContextObject in_ContextObject);

		/// <summary>
		/// Shared by all instances. It stays null until ResetEnabledObjectTypes runs, and both
		/// ToggleHexMenu and SetObjectTypeEnabled index it directly.
		/// </summary>
		private static Dictionary<ContextObjectType, bool> g_EnabledObjectTypes;

		[SerializeField]
		private HexMenuLayout m_HexMenuLayout;
		private HexMenu m_HexMenu;
		private ContextObjectType m_ContextObjectType;
		public HexMenu hexMenu
		{
			get
			{
				return m_HexMenu;
			}
			set
			{
				// Unity's overloaded equality makes a destroyed component compare equal to null,
				// so assignments on a destroyed object are ignored.
				if (this != null)
				{
					m_HexMenu = value;
				}
			}
		}

		public event DelegateContextObjectSelected OnContextObjectSelected;
		public event DelegateContextObjectDeselected OnContextObjectDeselected;

		private void Awake()
		{

		}

		private void OnEnable()
		{
			// The type is chosen on each enable from the components present. HexTile takes
			// priority over BeeHive, and anything else counts as a tower.
			if (GetComponent<Hex.HexTile>() != null)
			{
				m_ContextObjectType = ContextObjectType.Hextile;
			}
			else
			if (GetComponent<Units.BeeHive>() != null)
			{
				m_ContextObjectType = ContextObjectType.Hive;
			}
			else
			{
				m_ContextObjectType = ContextObjectType.Tower;
			}

			DorneBex.Utils.Gestures.GestureManager.OnGestureDetected -= OnGestureDetected;
			DorneBex.Utils.Gestures.GestureManager.OnGestureDetected += OnGestureDetected;
			Game.Level.OnTileSelected -= OnTileSelected;
			Game.Level.OnTileSelected += OnTileSelected;
			GUIManager.OnHexMenuClosed -= OnHexMenuClosed;
			GUIManager.OnHexMenuClosed += OnHexMenuClosed;
		}

		private void OnDisable()
		{
			GUIManager.OnHexMenuClosed -= OnHexMenuClosed;
			DorneBex.Utils.Gestures.GestureManager.OnGestureDetected -= OnGestureDetected;
			Game.Level.OnTileSelected -= OnTileSelected;
		}

		public static void ResetEnabledObjectTypes()
		{
			g_EnabledObjectTypes = new Dictionary<ContextObjectType, bool>
			{
				{
					ContextObjectType.Hextile, true
				}, {
					ContextObjectType.Hive, true
				}, {
					ContextObjectType.Tower, true
				}
			};
		}

		public void ToggleHexMenu()
		{
			if (!g_EnabledObjectTypes[m_ContextObjectType])
			{
				return;
			}
			var data = new InteractionData();
			data.axialCoords = Level.Instance().GetHexGrid().ConvertWorldCoordsToAxialCoords(transform.position);
			// This method only opens. When a menu is already recorded, it does nothing more.
			if (m_HexMenu == null)
			{
				var success = true;
				if (m_ContextObjectType == ContextObjectType.Hextile)
				{
					success = ScriptSequenceManager.ValidateInteraction(InteractionType.OpenBuildHexmenu, data);
				}
				else
				if (m_ContextObjectType == ContextObjectType.Hive)
				{
					success = ScriptSequenceManager.ValidateInteraction(InteractionType.OpenHiveHexmenu, data);
				}
				else if (m_ContextObjectType == ContextObjectType.Tower)
				{
					success = ScriptSequenceManager.ValidateInteraction(InteractionType.OpenTowerHexmenu, data);
				}
				if (!success)
				{
					return;
				}
				m_HexMenu = GUIManager.Instance().OpenHexMenu(m_HexMenuLayout, this);
				if (OnContextObjectSelected != null)
				{
					OnContextObjectSelected(this);
				}
			}
		}

		private void HandleSelection()
		{
			try
			{
				if (m_HexMenu == null)
				{
					// With no menu of its own, the object opens one only if the GUI manager
					// reports that no hex menu is open.
					if (!GUIManager.Instance().IsHexMenuOpen())
					{
						ToggleHexMenu();
					}
				}
				else
				{
					ToggleHexMenu();
				}
			}
			catch (System.Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}

		public static void SetObjectTypeEnabled(ContextObjectType in_Type, bool in_Value)
		{
			g_EnabledObjectTypes[in_Type] = in_Value;
		}

		private void OnGestureDetected(Utils.Gestures.Gesture in_Gesture)
		{
			try
			{
				if (GameLoop.Instance().IsPaused())
				{
					return;
				}
				if (in_Gesture.type == Utils.Gestures.Gesture.Type.Tap && in_Gesture.raycastData.collider != null)
				{
					// Colliders on child objects also select this object.
					if (in_Gesture.raycastData.collider.gameObject == gameObject || in_Gesture.raycastData.collider.gameObject.transform.IsChildOf(gameObject.transform))
					{
						HandleSelection();
					}
				}
			}
			catch (System.Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}

		private void OnTileSelected(Hex.HexTile in_HexTile, Hex.AxialCoords in_AxialCoords)
		{
			try
			{
				// A tile selection counts only for this tile, and only when the tile is not
				// blocked by a path, pesticide or a facility.
				if (in_HexTile.gameObject == gameObject && !in_HexTile.hexGrid.IsTileBlocked(in_HexTile.coords, Hex.BlockFlags.BLOCKED_BY_PATH | Hex.BlockFlags.BLOCKED_BY_PESTICIDE | Hex.BlockFlags.BLOCKED_BY_FACILITY))
				{
					HandleSelection();
				}
			}
			catch (System.Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}

		/// <summary>
		/// The event carries no menu, so every enabled context object forgets its menu whenever any
		/// hex menu closes.
		/// </summary>
		private void OnHexMenuClosed()
		{
			try
			{
				m_HexMenu = null;
			}
			catch (System.Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}
	}
}
