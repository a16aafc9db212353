/*
 * Hex-menu button that switches its parent menu to another layout while keeping the same context
 * object, and it is always usable.
 */
using UnityEngine;

namespace DorneBex.BaF.UI
{
	public class OpenLayoutButton : HexMenuButton 
	{
		[SerializeField] private HexMenuLayout m_Layout;
		
		//-------------
		// Properties
		//-------------
		public HexMenuLayout layout { get { return m_Layout; } set { m_Layout = value; } }
		
		//-------------
		// Interface
		//-------------
	
		public override void Execute()
		{
			base.Execute();
			parentMenu.Initialise(m_Layout, parentMenu.contextObject);
		}
	
		public override bool RequirementsMet()
		{
			return true;
		}
	}
}
