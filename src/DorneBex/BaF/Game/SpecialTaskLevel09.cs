/*
 * Passes while every building registered through UnitManager has one of the types in
 * m_ExpectedUnitTypes. It starts true with no buildings, and a single unexpected type turns it
 * false for the rest of the level, since the flag is only ever combined with AND.
 */
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Game
{
	// Level 09 Task - Build only buildings of the expected types
	public class SpecialTaskLevel09 : SpecialTaskBase 
	{
		[SerializeField]
		private UnitManager.UnitType[] m_ExpectedUnitTypes;
		private bool m_OnlyExpected = true;

        private void Start()
        {
			UnitManager.OnBuildingRegistered -= HandleBuildingRegisterd;
			UnitManager.OnBuildingRegistered += HandleBuildingRegisterd;
        }

        private void OnDestroy()
        {
			UnitManager.OnBuildingRegistered -= HandleBuildingRegisterd;
        }

        protected void HandleBuildingRegisterd(Building in_Building)
        {
			UnitManager.UnitType unitType = in_Building.unitType;
			bool foundMatch = false;

			// An empty expected list makes any registered building fail the task.
			for(int i = 0; i < m_ExpectedUnitTypes.Length; i++)
			{
				if(m_ExpectedUnitTypes[i] == unitType)
				{
					foundMatch = true;
				}
			}

			m_OnlyExpected &= foundMatch;
        }

        protected override bool CustomCheckLogic()
        {
			return m_OnlyExpected;
        }
    }
}
