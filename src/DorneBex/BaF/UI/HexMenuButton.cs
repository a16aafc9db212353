/*
 * Base class for menu buttons. It forwards Unity lifecycle calls to overridable hooks and plays
 * the configured sound on Execute. When the button is released while its requirements are met and
 * the Unity Button is interactable, it executes and then raises OnButtonPressed, so the owning
 * layout can close the menu. The inactive overlay only shows a button as unavailable, and each
 * press checks RequirementsMet again.
 */
namespace DorneBex.BaF.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	public abstract class HexMenuButton : MonoBehaviour
	{
		[SerializeField]
		protected Image m_InactiveOverlay;

		[SerializeField]
		protected Audio.SoundType m_ExecuteSound = Audio.SoundType.UI_HexMenu_ButtonClick;
		[SerializeField]
		protected bool m_CloseAfterExecute = true;
		private HexMenu m_ParentMenu;
		private Animator m_Animator;
		private bool m_IsVisible = true;
		private bool m_WasCloseAfterPress;
		protected bool m_CanBeDeactivated = true;

		public delegate void DelegateButtonPressed(HexMenuButton in_Button);

		protected Button m_Button;

		public HexMenu parentMenu
		{
			get
			{
				return m_ParentMenu;
			}
			set
			{
				m_ParentMenu = value;
			}
		}

		public bool closeAfterExecute
		{
			get
			{
				return m_CloseAfterExecute;
			}
		}

		public bool isVisible
		{
			get
			{
				return m_IsVisible;
			}
			set
			{
				m_IsVisible = value;
			}
		}

		public event DelegateButtonPressed OnButtonPressed;

		private void Awake()
		{
			m_Animator = GetComponent<Animator>();
			m_Button = GetComponent<Button>();
		}

		private void Start()
		{
			OnStart();
		}

		private void Update()
		{
			OnUpdate();
		}

		protected virtual void OnEnable()
		{
			// A pooled button that was hidden in an earlier use becomes visible again when it is
			// re-enabled.
			this.isVisible = true;
			OnEnabled();
		}

		private void OnDisable()
		{
			OnDisabled();
		}

		private void OnDestroy()
		{
			OnDestroyed();
		}

		public virtual void Execute()
		{
			if (m_ExecuteSound != Audio.SoundType.None)
			{
				Audio.AudioManager.PlaySound(m_ExecuteSound, false, 1.0f);
			}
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

		public abstract bool RequirementsMet();

		public virtual bool Initialise()
		{
			return true;
		}

		/// <summary>
		/// Needs an Animator on the same object, which Awake caches.
		/// </summary>
		public void MoveIn()
		{
			m_Animator.SetTrigger("MoveIn");
		}

		public void MoveOut()
		{
			m_Animator.SetTrigger("MoveOut");
		}

		public virtual void SetActive(bool in_Value)
		{
			if (m_InactiveOverlay != null && m_CanBeDeactivated)
			{
				m_InactiveOverlay.enabled = !in_Value;
			}
		}

		protected bool ValidateInteraktion(ScriptSequence.InteractionType in_Type, ScriptSequence.InteractionData in_Data)
		{
			// When scripting rejects the interaction, the configured close flag is saved and
			// cleared so the menu stays open, and the next accepted interaction restores it. With
			// the default true: a rejection saves true and sets the flag to false, and a later
			// acceptance sets it back to true.
			if (!ScriptSequence.ScriptSequenceManager.ValidateInteraction(in_Type, in_Data))
			{
				if (m_CloseAfterExecute)
				{
					m_WasCloseAfterPress = m_CloseAfterExecute;
				}
				m_CloseAfterExecute = false;
				return false;
			}
			else
			{
				if (!m_CloseAfterExecute)
				{
					m_CloseAfterExecute = m_WasCloseAfterPress;
				}
				return true;
			}
		}

		public void OnButtonUp()
		{
			if (RequirementsMet() && m_Button.interactable)
			{
				Execute();
				if (OnButtonPressed != null)
				{
					OnButtonPressed(this);
				}
			}
		}
	}
}
