using UnityEngine;

namespace DorneBex.BaF.Units
{
	[RequireComponent(typeof(UnitData))]
	public class AutoHeal : MonoBehaviour {

		private UnitData m_UnitData;
		private float m_Timer;
		// Use this for initialization
		void Start () {
			m_UnitData = GetComponent<UnitData>();
		}
		
		// Update is called once per frame
		void Update () {
			m_Timer += Time.deltaTime;
			if (m_Timer >= 1.0f)			
				m_Timer = 0;
		}
	}
}
