/*
 * Holds one rule that a scripted step applies to player interactions, together with the data the
 * rule compares against. A condition only judges interactions of its own type and lets every other
 * type pass. InteractionData's equality treats UnitType.None as matching any unit type. It also
 * skips comparing coordinates when either side has both r and q set to -1.
 */
using UnityEngine;
using DorneBex.BaF.Units;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.ScriptSequence {
    [System.Serializable]
    public class InteractionCondition {
        public InteractionType type;
        public ValidateFunction function;
        public InteractionData data;

        public bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
            // An interaction of another type is outside this condition and is allowed.
            if (in_Type != type)
                return true;
            if(function == ValidateFunction.Equal)
            {
                if (in_Data == data)
                    return true;
                else
                    return false;
            }
            if (function == ValidateFunction.NonEqual)
            {
                if (in_Data != data)
                    return true;
                else
                    return false;
            }
            if(function == ValidateFunction.Greater)
            {
                // Either field alone is enough. Against data with fValue 1 and iValue 5, an input
                // with fValue 2 and iValue 0 passes.
                return in_Data.fValue > data.fValue || in_Data.iValue > data.iValue;
            }
            if (function == ValidateFunction.Lower)
            {
                // Lower is the negation of the same either-field test. An input equal to data on
                // both fields therefore counts as Lower.
                bool val = in_Data.fValue > data.fValue || in_Data.iValue > data.iValue;
                return !val;
            }
            // Any other function value accepts the interaction.
            return true;
        }
    }

    [System.Serializable]
    public struct InteractionData {
	    public BeeMovementType beeMovement;
	    public AxialCoords axialCoords;
	    public HexTile.TileType hextileType;
	    public UnitManager.UnitType unitType;
	    public bool bValue;
	    public float fValue;
	    public int iValue;

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
	    public static bool operator == (InteractionData i1, InteractionData i2) {
		    // Tile type, bool, float and int must all match exactly. Unit types match when they
		    // are equal or when either side is None.
		    bool returnVal	= i1.hextileType == i2.hextileType && i1.bValue == i2.bValue && i1.fValue == i2.fValue && i1.iValue == i2.iValue
			    && (i1.unitType == i2.unitType || i1.unitType == UnitManager.UnitType.None || i2.unitType == UnitManager.UnitType.None);
		    // Coordinates are compared only when both sides have r or q different from -1. If r
		    // and q are both -1 on either side, position is ignored.
		    if(i1.axialCoords.r != -1 || i1.axialCoords.q != -1)
		    {
			    if(i2.axialCoords.r != -1 || i2.axialCoords.q != -1)
				    returnVal = returnVal && i1.axialCoords == i2.axialCoords;
		    }
		    return returnVal;
	    }
	    public static bool operator != (InteractionData i1, InteractionData i2) {
		    return !(i1 == i2);
	    }
    }
}
