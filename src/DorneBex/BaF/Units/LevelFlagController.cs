/*
 * Shows a friendly unit's level with a flag on a staff. Initialise attaches the controller to an
 * anchor, stretches the staff and scales the flag positions by the staff height. It also
 * subscribes to OnUnitLevelUp. Each level picks a mesh and a target position by index, and Update
 * eases the flag toward that target.
 */
namespace DorneBex.BaF.Units
{
	using UnityEngine;
	using System;

	public class LevelFlagController : MonoBehaviour
	{
		[SerializeField]
		private Transform
			m_Flag;

		[SerializeField]
		private Transform
			m_Staff;

		[SerializeField]
		private float
			m_Smoothing = 1f;

		[SerializeField]
		private Vector3[]
			m_FlagPositions;

		[SerializeField]
		private Mesh[]
			m_FlagMeshes;

		/// <summary>
		/// Guards the position scaling so that it happens only once. For example, a y of 1 with a
		/// height of 2 becomes 2, and a second Initialise would otherwise make it 4.
		/// </summary>
		private bool
			m_FirstInitialisation = true;

		Vector3
			m_TargetPosition;

		private FriendlyUnitData
			m_UnitData;

		private UnitManager.UnitType
			m_UnitType;

		void OnEnable ()
		{
			// On the first enable there is no unit data yet, so only later re-enables resubscribe
			// here.
			if (m_UnitData != null)
			{
				m_UnitData.OnUnitLevelUp -= OnLevelUp;
				m_UnitData.OnUnitLevelUp += OnLevelUp;
				m_UnitType = m_UnitData.GetComponent <Unit> ().unitType;
			}

			// Snaps the flag to the level-0 position on enable, and at least one position must
			// exist.
			m_Flag.localPosition = m_TargetPosition = m_FlagPositions [0];
		}

		void OnDisable ()
		{
			if (m_UnitData != null)
			{
				m_UnitData.OnUnitLevelUp -= OnLevelUp;
			}
		}

		void Update ()
		{
			if (m_Flag.localPosition != m_TargetPosition)
			{
				// Moves a fraction of the remaining gap each frame, so the flag slows as it
				// approaches the target. For example, smoothing 1 at 60 fps covers about 1/60 of
				// the gap per frame.
				m_Flag.localPosition = Vector3.Lerp (m_Flag.localPosition, m_TargetPosition, m_Smoothing * Time.deltaTime);
			}
		}

		public void Initialise (FriendlyUnitData in_UnitData, Transform in_Anchor, float in_StaffHeight)
		{
			if (in_UnitData != null)
			{
				m_UnitData = in_UnitData;

				m_UnitData.OnUnitLevelUp -= OnLevelUp;
				m_UnitData.OnUnitLevelUp += OnLevelUp;

				transform.SetParent (in_Anchor);
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
				transform.localScale = Vector3.one;

				// The staff is stretched only along y.
				m_Staff.localScale = new Vector3 (1, in_StaffHeight, 1);

				if (m_FirstInitialisation)
				{
					for (int i = 0; i < m_FlagPositions.Length; i++)
					{
						m_FlagPositions [i] = m_FlagPositions [i] * in_StaffHeight;
					}
					m_FirstInitialisation = false;
				}

				// Applies the unit's current level immediately instead of waiting for the next
				// level-up.
				UpdateFlag (in_UnitData.level);
			}
		}

		void UpdateFlag (int in_Level)
		{
			// Negative levels are ignored. Levels beyond either array keep the previous mesh or
			// position, and the two checks are independent.
			if (in_Level >= 0)
			{
				if (in_Level < m_FlagMeshes.Length)
				{
					m_Flag.GetComponent <MeshFilter> ().mesh = m_FlagMeshes [in_Level];
				}

				if (in_Level < m_FlagPositions.Length)
				{
					m_TargetPosition = m_FlagPositions [in_Level];
				}
			}
		}

		#region Event Handlers

		void OnLevelUp (FriendlyUnitData in_UnitData, int in_NewLevel)
		{
			try
			{
				UpdateFlag (in_NewLevel);
			}
			catch (Exception _e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException (_e);
			}
		}

		#endregion
	}
}
