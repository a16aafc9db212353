using UnityEngine;
using DorneBex.Utils;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Controls a health bar for a UI object.
	/// </summary>
	public class HealthBarController : MonoBehaviour 
	{		
		#region Instance Functions	
		
		/// <summary>
		/// Updates the position of our bar.
		/// </summary>
		protected void UpdatePosition()
		{
			// Set the position of the healthbar to the anchor
			if (m_Anchor != null)
			{
				((RectTransform)this.transform).position = Camera.main.WorldToScreenPoint(m_Anchor.position);
			}
			else if (m_TargetRenderers != null)
			{
				Rect bounds = GetCombinedScreenBounds();
				
				if (bounds.height != 0)
				{					
					Vector3 position = bounds.center + new Vector2(0, (bounds.height * m_YOffset));
					((RectTransform)this.transform).position = Camera.main.ViewportToScreenPoint(position);
				}			
			}
		}	
		
		protected Rect GetCombinedScreenBounds()
		{
			if (m_TargetRenderers != null && m_TargetRenderers.Length > 0)
			{
				float xMin = float.MaxValue;
				float yMin = float.MaxValue;
				float xMax = float.MinValue;
				float yMax = float.MinValue;
				
				for (int i = 0; i < m_TargetRenderers.Length; i++)
				{
					Renderer renderer = m_TargetRenderers[i];
					Rect viewport = renderer.bounds.ToViewportSpace(Camera.main);
					xMin = Mathf.Min(viewport.xMin, xMin);
					yMin = Mathf.Min(viewport.yMin, yMin);
					xMax = Mathf.Max(viewport.xMax, xMax);
					yMax = Mathf.Max(viewport.yMax, yMax);
				}
				
				return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
			}
			
			return new Rect();
		}	
		
		/// <summary>
		/// Initialise the health bar.
		/// </summary>
		/// <param name="in_Unit">Unit whose unit data will be used to populate the bar.</param>
		public virtual void Initialise(Unit in_Unit)
		{		
			m_TargetUnit 				= in_Unit;
			m_TargetRenderers 			= m_TargetUnit.GetComponentsInChildren<Renderer>();
		}	
		#endregion
			
		#region Instance data
			
		[SerializeField]
		private	float 	m_YOffset 			= 1.0f;
		
		private Transform 				m_Anchor;
		protected Unit 					m_TargetUnit;
		private Renderer[] 				m_TargetRenderers;
		
		#endregion
		#region Properties
		
		public Transform anchor
		{
			get
			{
				return m_Anchor;
			}
			set
			{
				m_Anchor = value;
			}
		}
		#endregion
	}
}
