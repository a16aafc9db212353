/*
 * Builds a score vector for a unit, with one float per entry of a PrioritySetting list in that
 * list's order, for PriorityHeap to compare. Each entry is scored so that a larger value means a
 * more wanted unit. Enemy buildings skip the criteria and are scored only by distance from the
 * position given at construction.
 */
using UnityEngine;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Units {
		public class PriorityGenerator {
			
			private Vector3 m_Position;
			
			/// <summary>
			/// The getter is private, so only this class reads the settings; PriorityHeap assigns
			/// them.
			/// </summary>
			public PrioritySetting m_Settings {
				private get;
				set;
			}
						
			public PriorityGenerator ( Vector3 in_UnitPosition ) {
				m_Position = in_UnitPosition;
			}
			
			public float[] GetPriority ( Unit in_Unit ) {
				// The array length matches the settings list, so two vectors built from the same
				// settings can be compared index by index.
				float[] arr = new float[m_Settings.m_Settings.Count];
				for ( int i = 0; i < m_Settings.m_Settings.Count; i ++ ) {
					arr[i] = GetPriorityForSetting ( m_Settings.m_Settings[i], in_Unit );	
				}
				return arr;
			}
			
			private float GetPriorityForSetting ( PrioritySetting.PriorityEnum in_Type, Unit in_Unit ) {
				EnemyUnitData unitData = in_Unit.unitData as EnemyUnitData;
				
				if ( in_Unit as EnemyBuilding != null ) {
				 	// Any building within 2.5 units scores float.MaxValue and any farther one
				 	// float.MinValue, whatever the criterion.
				 	return (Vector3.Distance ( m_Position, in_Unit.transform.position ) < 2.5f ? float.MaxValue : float.MinValue );
				}
				
				switch ( in_Type ) {
					case PrioritySetting.PriorityEnum.Armored :
						if ( unitData.armor > 0 ) {
							return 1;
						}
						// Armored and WatchTowerMarked leave the switch and return 0 when their
						// test fails.
						break;
					
					case PrioritySetting.PriorityEnum.Fastest :
						return (in_Unit.AIController.movementController as UnitMovementController).speed;

					case PrioritySetting.PriorityEnum.HighestHealth :
                        return unitData.healthPoints;

                    case PrioritySetting.PriorityEnum.LowestHealth:
                        // Health is negated so lower health scores higher: 30 health gives -30,
                        // which beats -80 for 80 health.
                        return unitData.healthPoints * -1;

                    case PrioritySetting.PriorityEnum.WatchTowerMarked :
                        // A damage factor above 1.0 counts as marked.
                        if ( unitData.damageFactor > 1.0f ) {
							return 1;
						}
						break;

					case PrioritySetting.PriorityEnum.MaxArmor :
						return unitData.maxArmor;

					case PrioritySetting.PriorityEnum.MaxHealth :
						return unitData.maxHealthPoints;

					case PrioritySetting.PriorityEnum.MaxHealthArmor :
						return unitData.maxHealthPoints + unitData.maxArmor;

					case PrioritySetting.PriorityEnum.LowestHealthArmor :
						// Health plus armor is negated, so 20 + 10 scores -30 and outranks 50 + 0
						// at -50.
						return -(unitData.healthPoints +  unitData.armor);

					case PrioritySetting.PriorityEnum.NotFired :
						for ( int i = 0; i < unitData.activeDebuffEffects.Count; i ++ ) {
							// Any active armor-over-time debuff drops the score to 0; a unit
							// without one scores 1.
							if ( unitData.activeDebuffEffects[i].effectType == DebuffEffect.EffectType.OverTimeArmorReduction ) {
								return 0;
							}
						}
						return 1;

					case PrioritySetting.PriorityEnum.NotPoisoned :
						for ( int i = 0; i < unitData.activeDebuffEffects.Count; i ++ ) {
							// Any active health-over-time debuff drops the score to 0; a unit
							// without one scores 1.
							if ( unitData.activeDebuffEffects[i].effectType == DebuffEffect.EffectType.OverTimeHealthReduction ) {
								return 0;
							}
						}
						return 1;

						case PrioritySetting.PriorityEnum.HighestHealtArmor:
							return unitData.healthPoints + unitData.armor;

				}

				return 0;
			}
		}
} // namespace
