/*
 * Builds a horizontally scrolling list with one upgrade group per configured tower type, and
 * scrolls it to a requested tower. The first OnEnable unlocks MGTower, sizes the content root,
 * instantiates the groups and records each group's RectTransform by unit type. Later enables only
 * restore the scroll position saved by OnDisable. ScrollToTower picks a target, falling back to
 * the base unit's group, and a coroutine centers on it after a 0.125 second wait.
 */
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class TowerUpgradesController : MonoBehaviour
	{
		#region INSPECTOR REFERENCES

		[SerializeField] List<UnitManager.UnitType> m_UnitTypes;
		[SerializeField] RectTransform m_ScrollListRoot;
		[SerializeField] TowerUpgradeGroup m_TowerUpgradeGroupPrefab;
		[SerializeField] ScrollRect m_ScrollRect;
		[SerializeField] float m_Margin = 1.0f;

		#endregion

		#region MEMBERS

		float m_ButtonWidth;
		float m_TargetScrollPos;
		RectTransform m_TargetTransform;
		RectTransform m_ScrollTransform;
		bool m_IsInitialised;
		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so m_UnitTypes must not repeat a type.
		/// </summary>
		Dictionary<UnitManager.UnitType, RectTransform> m_TowerGroups = new Dictionary<UnitManager.UnitType, RectTransform>();

		#endregion

		#region API METHODS

		void OnEnable()
		{
			if(!m_IsInitialised)
			{
				PersistenceManager.UnlockTower(UnitManager.UnitType.MGTower);
				SetWidth();
				CreateUpgradeGroups();

				m_ScrollTransform = m_ScrollRect.GetComponent<RectTransform>();
				// Starts at the left edge; on the first enable m_TargetScrollPos is still 0, so
				// the next line keeps it there.
				m_ScrollRect.horizontalNormalizedPosition = 0.0f;
				m_IsInitialised = true;
			}

			m_ScrollRect.horizontalNormalizedPosition = m_TargetScrollPos;
		}

		void OnDisable()
		{
			m_TargetScrollPos = m_ScrollRect.horizontalNormalizedPosition;
		}

		public void CenterOnItem(RectTransform in_Target)
		{
			if (in_Target != null)
			{
				// Shifts the content root horizontally by the distance from the target to the
				// viewport's center, then clamps the normalized position to 0..1 so the list stays
				// within its ends.
				Vector3 viewCenter = m_ScrollTransform.position + (Vector3)m_ScrollTransform.rect.center;
				Vector3 targetPosition = in_Target.position;
				Vector3 centeringOffset = viewCenter - targetPosition;
				centeringOffset.z = 0.0f;
				Vector3 finalPos = m_ScrollListRoot.position + centeringOffset;
				finalPos.y = m_ScrollListRoot.position.y;
				m_ScrollListRoot.position = finalPos;

				m_ScrollRect.horizontalNormalizedPosition = Mathf.Clamp01(m_ScrollRect.horizontalNormalizedPosition);
			}
		}

		public void ScrollToTower(UnitManager.UnitType in_UnitType)
		{
			if (m_TowerGroups.ContainsKey(in_UnitType))
			{
				m_TargetTransform = m_TowerGroups[in_UnitType];
			}
			else
			{
				FriendlyUnitAttributeContainer attribs = GameParams.unitDB.GetFriendlyUnitData(in_UnitType);
				
				if (attribs != null && attribs.baseUnit != null && m_TowerGroups.ContainsKey(attribs.baseUnit.unitType))
				{
					m_TargetTransform = m_TowerGroups[attribs.baseUnit.unitType];
				}
			}

			StartCoroutine(UpdateScrollPosition());
		}

		public bool IsUpgradeUnlocked(UnitManager.UnitType in_UnitType)
		{
			FriendlyUnitAttributeContainer attribs = GameParams.unitDB.GetFriendlyUnitData(in_UnitType);
			return PersistenceManager.IsTowerUnlocked(attribs.baseUnit.unitType);
		}

		#endregion

		IEnumerator UpdateScrollPosition()
		{
			yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(.125f));
			
			// Stays null when neither the type nor its base unit has a group, so nothing moves.
			if (m_TargetTransform != null)
			{
				CenterOnItem(m_TargetTransform);
				m_TargetTransform = null;
			}
		}

		void SetWidth()
		{
			// Each slot is the group width plus one margin, and the total width adds one trailing
			// margin. Example: width 200, margin 1 and three types give 201-wide slots and a
			// 604-wide root.
			m_ButtonWidth = m_TowerUpgradeGroupPrefab.GetComponent<RectTransform>().rect.width + m_Margin;
			
			float width = m_ButtonWidth * m_UnitTypes.Count + m_Margin;
			
			m_ScrollListRoot.sizeDelta = new Vector2(width, m_ScrollListRoot.sizeDelta.y);
			m_ScrollListRoot.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		}

		void CreateUpgradeGroups()
		{
			for (int i = 0; i < m_UnitTypes.Count; ++i)
			{
				CreateUpgradeGroup(i, m_UnitTypes[i], i == m_UnitTypes.Count-1);
			}
		}

		void CreateUpgradeGroup(int in_Position, UnitManager.UnitType in_UnitType, bool in_LastInList)
		{
			TowerUpgradeGroup upgradeGroup = Instantiate(m_TowerUpgradeGroupPrefab);
			upgradeGroup.transform.SetParent(m_ScrollListRoot);
			// Center of slot n is margin plus n slots plus half a slot; with slot 201 and margin
			// 1, the positions are 101.5, 302.5 and 503.5.
			float xPos = m_Margin + (in_Position * m_ButtonWidth) + (m_ButtonWidth / 2);
			upgradeGroup.transform.localPosition = new Vector3(xPos, 0.0f, 0.0f);
			upgradeGroup.transform.localScale = Vector3.one;
			upgradeGroup.Initialise(in_UnitType);

			m_TowerGroups.Add(in_UnitType, upgradeGroup.GetComponent<RectTransform>());
		}
	}
}
