/*
 * Gives the build buttons of a menu opened on a tile the serialized tower data, one tower per
 * button in order, and remembers that tile's axial coordinates. While the menu is open, it
 * reattaches the menu to the tile at those coordinates whenever the menu has no context object.
 */
namespace DorneBex.BaF.UI
{
	using UnityEngine;
	using Game;
	using Config;
	using Units;
	using Hex;

	public class BuildTowersLayout : HexMenuLayout
	{
		[SerializeField]
		private FriendlyUnitAttributeContainer[] m_Towers;
		[SerializeField]
		private Color m_AOEColor;
		[SerializeField]
		private Color m_SingleTargetColor;
		[SerializeField]
		private Color m_SupportColor;
		private AxialCoords m_TargetCoords;

		public override bool Initialise(HexMenu in_ParentMenu, HexMenuContextObject in_ContextObject)
		{
			var success = base.Initialise(in_ParentMenu, in_ContextObject);
			int towerIndex = 0;
			foreach (var b in m_ButtonInstances)
			{
				if (towerIndex >= m_Towers.Length)
				{
					continue;
				}
				if (b is BuildTowerButton)
				{
					var unit = m_Towers[towerIndex];
					(b as BuildTowerButton).Initialise(unit);
					b.SetActive(b.RequirementsMet());
				}
				towerIndex++;
			}
			// The context object must carry a HexTile.
			m_TargetCoords = in_ContextObject.GetComponent<HexTile>().coords;
			return success;
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			// Assigning through the contextObject setter also sets the tile's hexMenu
			// back-reference and re-subscribes the menu to gestures.
			if (parentMenu != null && parentMenu.contextObject == null)
			{
				var hextile = Level.Instance().GetHexGrid().GetHexTile(m_TargetCoords);

				if (hextile != null)
				{
					parentMenu.contextObject = hextile.GetComponent<HexMenuContextObject>();
				}
			}
		}
	}
}
