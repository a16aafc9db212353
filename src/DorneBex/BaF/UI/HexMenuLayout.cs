/*
 * Places pooled buttons on a ring of six anchors around the menu centre and manages their
 * lifetime. Initialise builds the ring once and spawns each configured button at the anchor with
 * the same index. It keeps the buttons whose Initialise succeeds and points any back button to the
 * menu's previous layout. Show then reveals the visible buttons one after another. A press closes
 * the parent menu when the button asks for it. Disabling the layout despawns every button, so a
 * pooled layout starts empty next time.
 */
namespace DorneBex.BaF.UI
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class HexMenuLayout : MonoBehaviour
	{
		[SerializeField]
		protected HexMenuButton[] m_Buttons;
		protected List<HexMenuButton> m_ButtonInstances = new List<HexMenuButton>();
		private Transform[] m_ButtonAnchors;

		private HexMenu m_ParentMenu;

		public HexMenu parentMenu
		{
			get
			{
				return m_ParentMenu;
			}
		}

		private float m_ButtonRadius = 200f;

		private void Start()
		{
			OnStart();
		}

		private void OnEnable()
		{
			OnEnabled();
		}

		private void OnDisable()
		{
			OnDisabled();
			for (int i = 0; i < m_ButtonInstances.Count; i++)
			{
				m_ButtonInstances[i].OnButtonPressed -= OnButtonPressed;
				DorneBex.Utils.ObjectPooling.ObjectPool.Despawn(m_ButtonInstances[i].gameObject);
			}
			m_ButtonInstances.Clear();
		}

		private void Update()
		{
			OnUpdate();
		}

		private void OnDestroy()
		{
			OnDestroyed();
		}

		/// <summary>
		/// The anchors are created once and kept for pooled reuse. They run clockwise from the top
		/// in 60° steps: anchor 0 is at (0, 200), anchor 1 at about (173, 100) and anchor 3 at (0,
		/// -200).
		/// </summary>
		protected void CreateAnchors()
		{
			if (m_ButtonAnchors == null)
			{
				m_ButtonAnchors = new Transform[6];
				var angle = 0f;
				for (int i = 0; i < 6; i++)
				{
					var x = Mathf.Sin(angle * Mathf.Deg2Rad) * m_ButtonRadius;
					var y = Mathf.Cos(angle * Mathf.Deg2Rad) * m_ButtonRadius;
					var go = new GameObject("Anchor_" + i);
					go.AddComponent<RectTransform>();
					go.transform.SetParent(this.transform, false);
					go.transform.localPosition = new Vector3(x, y);
					m_ButtonAnchors[i] = go.transform;
					angle += 60;
				}
			}
		}

		public virtual bool Initialise(HexMenu in_ParentMenu, HexMenuContextObject in_ContextObject)
		{
			CreateAnchors();
			m_ParentMenu = in_ParentMenu;
			// Button i goes to anchor i, so m_Buttons can hold at most six entries. A null entry
			// leaves its slot empty, and m_ButtonInstances keeps spawn order without gaps.
			for (int i = 0; i < m_Buttons.Length; i++)
			{
				if (m_Buttons[i] != null)
				{
					var button = DorneBex.Utils.ObjectPooling.ObjectPool.Spawn<HexMenuButton>(m_Buttons[i]);
					button.transform.SetParent(m_ButtonAnchors[i], false);
					button.transform.localPosition = Vector3.zero;
					button.parentMenu = in_ParentMenu;
					// Buttons are spawned inactive, and AnimateOpenMenu activates them later.
					button.gameObject.SetActive(false);
					if (button.Initialise())
					{
						button.OnButtonPressed -= OnButtonPressed;
						button.OnButtonPressed += OnButtonPressed;
						button.SetActive(button.RequirementsMet());
						m_ButtonInstances.Add(button);
					}
					else
					{
						DorneBex.Utils.ObjectPooling.ObjectPool.Despawn(button.gameObject);
					}
				}
			}
			var backButton = GetButton<OpenLayoutButton>();
			if (backButton != null)
			{
				backButton.layout = parentMenu.previousLayout;
			}
			// Returns true no matter how the buttons turned out.
			return true;
		}

		public void Show()
		{
			StartCoroutine(AnimateOpenMenu());
		}

		protected IEnumerator AnimateOpenMenu()
		{
			for (int i = 0; i < m_ButtonInstances.Count; i++)
			{
				// Buttons marked invisible stay inactive. Each shown button is followed by a 0.05
				// s pause, which staggers their entry.
				if (m_ButtonInstances[i] != null && m_ButtonInstances[i].isVisible)
				{
					m_ButtonInstances[i].gameObject.SetActive(true);
					m_ButtonInstances[i].MoveIn();
					yield return new WaitForSeconds(0.05f);
				}
			}
		}

		protected T GetButton<T>() where T : HexMenuButton
		{
			for (int i = 0; i < m_ButtonInstances.Count; i++)
			{
				// Returns the first match in spawn order, or null.
				if (m_ButtonInstances[i] is T)
				{
					return m_ButtonInstances[i] as T;
				}
			}
			return null;
		}

		protected List<T> GetButtons<T>() where T : HexMenuButton
		{
			var buttons = new List<T>();
			for (int i = 0; i < m_ButtonInstances.Count; i++)
			{
				if (m_ButtonInstances[i] is T)
				{
					buttons.Add(m_ButtonInstances[i] as T);
				}
			}
			return buttons;
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnEnabled()
		{
		}

		protected virtual void OnDisabled()
		{
		}

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnDestroyed()
		{
		}

		protected void OnButtonPressed(HexMenuButton in_Button)
		{
			try
			{
				if (in_Button.closeAfterExecute)
				{
					m_ParentMenu.Close();
				}
			}
			catch (System.Exception exception)
			{
				Utils.ExceptionHandler.HandleException(exception);
			}
		}
	}
}
