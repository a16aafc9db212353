/*
 * Shows or hides armor bones by scaling them to one or zero, depending on whether the unit's armor
 * is above zero. Awake subscribes to EnemyUnitData.OnArmorChanged, and the handler stores the
 * latest value in m_Armor. LateUpdate applies that value to both bones every frame. OnEnable sets
 * the first bone directly from the unit data's armor field.
 */
namespace DorneBex.BaF.Units
{
	using UnityEngine;
	using System;

	public class ArmorController : MonoBehaviour
	{
		[SerializeField]
		private Transform
			m_ArmorBone;

		[SerializeField]
		private Transform
			m_SecondArmorBone;

		float
			m_Armor;

		void Awake ()
		{
			var unitData = GetComponent <EnemyUnitData> ();
			// Removing the handler before adding it means the handler is never registered twice.
			unitData.OnArmorChanged -= OnArmorChanged;
			unitData.OnArmorChanged += OnArmorChanged;
		}

		void OnEnable ()
		{
			if (m_ArmorBone == null)
			{
				return;
			}

			if (GetComponent <EnemyUnitData> ().armor <= 0)
			{
				m_ArmorBone.transform.localScale = Vector3.zero;
			}
			else
			{
				m_ArmorBone.transform.localScale = Vector3.one;
			}
		}

		void LateUpdate ()
		{
			SetBoneScale (m_ArmorBone, m_Armor);
			// The second bone is optional, so a missing one is skipped.
			if (m_SecondArmorBone != null)
			{
				SetBoneScale (m_SecondArmorBone, m_Armor);
			}
		}

		void SetBoneScale (Transform in_Bone, float in_Armor)
		{
			if (in_Bone == null)
			{
				return;
			}
			
			// Zero and negative armor both hide the bone, and any positive amount shows it at full
			// size. For example, 0.5 armor gives a scale of one.
			if (in_Armor <= 0)
			{
				in_Bone.transform.localScale = Vector3.zero;
			}
			else
			{
				in_Bone.transform.localScale = Vector3.one;
			}
		}

		void OnArmorChanged (float in_Value)
		{
			try
			{
				m_Armor = in_Value;
			}
			catch (Exception _e)
			{
				DorneBex.Utils.ExceptionHandler.HandleException (_e);
			}
		}
	}
}
