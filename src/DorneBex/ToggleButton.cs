/*
 * Shows one of two child objects to match m_Active and raises OnToggled after a click changes the
 * state. Start wires a Button on the same object, if present, to OnClick. Setting the active
 * property updates the visuals but never raises the event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex
{
	public class ToggleButton : MonoBehaviour
	{
		[SerializeField] private RectTransform m_ActiveTransform;
		[SerializeField] private RectTransform m_InactiveTransform;
		[SerializeField] private bool m_ActivateOnly;
		[SerializeField] private bool m_Active = true;

		public event DelegateToggled OnToggled;

		public delegate void DelegateToggled( ToggleButton in_ToggleButton, bool in_Value );

		private void Start()
		{
			if( GetComponent<Button>() != null )
			{
				GetComponent<Button>().onClick.AddListener( () => { OnClick(); } );
			}
		}

		private void UpdateToggle()
		{
			m_InactiveTransform.gameObject.SetActive( !m_Active );
			m_ActiveTransform.gameObject.SetActive( m_Active );
		}

		public bool active
		{
			get{ return m_Active; }
			set
			{
				m_Active = value;
				UpdateToggle();
			}
		}

		public void OnClick()
		{
			// With m_ActivateOnly set, a click only turns the toggle on; clicking while it is
			// active does nothing and raises no event.
			if( !m_ActivateOnly || ( m_ActivateOnly && !m_Active ) )
			{
				m_Active = !m_Active;

				UpdateToggle();

				if( OnToggled != null )
				{
					OnToggled.Invoke( this, m_Active );
				}
			}
		}
	}
}
