/*
 * Keeps units ordered by the score vectors from PriorityGenerator, so the top-ranked unit can be
 * read quickly. A sorted dictionary maps each distinct vector to the set of units sharing it, and
 * a second dictionary maps each unit back to its stored vector so Remove can find its bucket.
 * Scores are fixed at Add time, so Refresh pulls every unit out and adds it back to pick up
 * changed values. GetHighestUnitInList ranks a plain list directly without touching the heap.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DorneBex.BaF.Units {
	public class PriorityHeap {
		
		/// <summary>
		/// Orders vectors lexicographically: [1, 5] against [1, 3] ties at index 0 and returns 1 at
		/// index 1. Both arrays are read up to the length of a.
		/// </summary>
		private class sortPriorityArray : IComparer<float[]> {
			public int Compare(float[] a, float[] b) {
				for (int i = 0; i < a.Length; i++) {
					if (a[i] > b[i]) {
						return 1;
					}
					if (a[i] < b[i]) {
						return -1;
					}
				}
				return 0;
			}
		}
		
		//settings
		private PrioritySetting m_Settings;
		
		//the sorted list
		private SortedDictionary<float[], HashSet<Unit>> m_SortedList;
		
		//dictionary will used to quickly find out the priority if you want to delete the unit
		private Dictionary<Unit, float[]> m_PriorityDictionary;
		
		/// <summary>
		/// The generator holds the unit position used for building distance checks and must share
		/// the heap's settings.
		/// </summary>
		private PriorityGenerator m_PriorityGenerator;
		
		public PriorityHeap ( PrioritySetting in_Settings, Vector3 in_UnitPosition ) {
			m_Settings = in_Settings;
			m_SortedList = new SortedDictionary<float[], HashSet<Unit>> ( new sortPriorityArray() );
			m_PriorityDictionary = new Dictionary<Unit, float[]>();
			m_PriorityGenerator = new PriorityGenerator ( in_UnitPosition );
			m_PriorityGenerator.m_Settings = m_Settings;
		}
		
		public void Add ( Unit in_Unit ) {
			// Adding a unit that is already in the heap throws, because Dictionary.Add rejects a
			// duplicate key.
			float[] priority = m_PriorityGenerator.GetPriority ( in_Unit );
			HashSet<Unit> hashset = new HashSet<Unit>();
			
			//add to the dictionary
			m_PriorityDictionary.Add ( in_Unit, priority );
			
			//check if the sortedlist already has that priority in there and act accordingly
			if ( m_SortedList.ContainsKey ( priority ) ) {
				// Vectors that compare equal element by element share one bucket, so the new unit
				// joins that bucket's set.
				m_SortedList.TryGetValue ( priority, out hashset );
				hashset.Add ( in_Unit );
			} else {
				hashset.Add ( in_Unit );
				m_SortedList.Add ( priority, hashset );
			}
		}
		
		public void Remove ( Unit in_Unit ) {
			if ( m_PriorityDictionary.ContainsKey ( in_Unit ) ) {
				float[] priority;
				m_PriorityDictionary.TryGetValue ( in_Unit, out priority );
				
				HashSet<Unit> hashset = new HashSet<Unit>();
				
				// The lookup uses the vector stored at Add time, so it finds the right bucket even
				// if the unit's live stats have changed since.
				m_SortedList.TryGetValue ( priority, out hashset );
				hashset.Remove ( in_Unit );
				m_PriorityDictionary.Remove ( in_Unit );
				
				// An empty bucket is removed so that the highest-priority lookup never returns an
				// empty set.
				if ( hashset.Count == 0 ) {
					m_SortedList.Remove ( priority );
				}
			}
		}
		
		public Unit GetHighestUnitInList ( List<Unit> in_Units ) {
			if ( in_Units.Count == 0 ) {
				return null;
			}
			
			Unit highestPriorityUnit = null;
			
			highestPriorityUnit = in_Units[0];
			float[] priority = m_PriorityGenerator.GetPriority(highestPriorityUnit);
			
			for ( int i = 1; i < in_Units.Count; i ++ ) {
				float[] iPriority =  m_PriorityGenerator.GetPriority(in_Units[i]);
				
				// Only a strictly higher vector replaces the current best, so among equal units
				// the earliest in the list wins.
				if ( Compare ( priority, iPriority ) < 0 ) {
					priority = iPriority;
					highestPriorityUnit = in_Units[i];
				}
			}

			return highestPriorityUnit;
		}
		
		public Unit GetHighgestPriority () {
			if ( m_SortedList.Count == 0 ) {
				return null;
			}
			// The last key of the sorted dictionary is the highest vector; with several units in
			// that bucket, whichever the set yields first is returned.
			return m_SortedList.Last().Value.First();
		}
		
		public void Refresh () {
			//get all units and remove them from the heap system
			List<Unit> units = new List<Unit>();
			// Emptying the heap through the highest entry removes every unit, since each Remove
			// drops one unit.
			while ( GetHighgestPriority() != null ) {
				Unit unit = GetHighgestPriority();
				Remove ( unit );
				units.Add ( unit );
			}
			
			//add the units again so they get the right priorities
			while ( units.Count > 0 ) {
				Add ( units[0] );
				units.RemoveAt(0);
			}
		}
		
		/// <summary>
		/// The generator gets the new settings before Refresh, so the rebuilt vectors follow the
		/// new order and length.
		/// </summary>
		public PrioritySetting settings {
			private get {
				return m_Settings;
			}
			set {
				m_PriorityGenerator.m_Settings = value;
				Refresh();
				m_Settings = value;
			}
		}
		
		/// <summary>
		/// Uses the same lexicographic rule as the dictionary's comparer; a positive result means
		/// in_A ranks higher.
		/// </summary>
		private int Compare ( float[] in_A, float[] in_B ) {
            
			for ( int i = 0; i < in_A.Length; i ++ ) {
				if (in_A[i] > in_B[i]) { 
                    return 1;
				}
				if (in_A[i] < in_B[i]) {
                    return -1;
                }
			}
			return 0;
			
		}
	}

} // namespace
