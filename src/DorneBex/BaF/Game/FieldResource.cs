/*
 * Keeps amounts of the four gatherable resources, either as one typed amount (FieldResource) or as
 * a bundle of all four (ResourcePackage). Callers can loop over FieldResource.GetTypes and pass
 * each type to ResourcePackage.GetResource, SetResource or Add to work on one field by its enum
 * value. Both classes are marked System.Serializable, so Unity can serialize their public fields.
 */
using UnityEngine;

namespace DorneBex.BaF.Game
{
    [System.Serializable]
    public class FieldResource
    {
        public enum ResourceType
        {
            Nectar,
            Pollen,
            Water,
            HoneyDew,
            /// <summary>
            /// None is left out of GetTypes; GetResource returns 0 for it, and SetResource and Add
            /// ignore it.
            /// </summary>
            None
        }

        public ResourceType type;
        public float amount;

        /// <summary>
        /// Built on the first GetTypes call and shared after that: every caller gets the same array
        /// instance, so writing into it changes what later callers see.
        /// </summary>
        static ResourceType[] s_Types = null;

        public static ResourceType[] GetTypes()
        {
            if(s_Types == null)
            {
                // Same order as the enum declaration, with None left out.
                s_Types = new ResourceType[]
                {
                    ResourceType.Nectar,
                    ResourceType.Pollen,
                    ResourceType.Water,
                    ResourceType.HoneyDew
                };
            }
            return s_Types;
        }

        public FieldResource() { } //End constructor

        public FieldResource(ResourceType in_Type, float in_Amount)
        {
            type = in_Type;
            amount = in_Amount;
        }
    }
    //End class

    [System.Serializable]
    public class ResourcePackage
    {
        public float nectar;
        public float pollen;
        public float water;
        public float honeyDew;

        public ResourcePackage() { } //End constructor

        public ResourcePackage(float in_Nectar, float in_Pollen, float in_Water, float in_HoneyDew)
        {
            nectar = in_Nectar;
            pollen = in_Pollen;
            water = in_Water;
            honeyDew = in_HoneyDew;
        }

        public void Reset()
        {
            nectar = 0;
            pollen = 0;
            water = 0;
            honeyDew = 0;
        }

        public float GetResource(FieldResource.ResourceType in_ResourceType)
        {
            switch (in_ResourceType)
            {
                case FieldResource.ResourceType.Nectar:
                    return nectar;
                case FieldResource.ResourceType.Pollen:
                    return pollen;
                case FieldResource.ResourceType.Water:
                    return water;
                case FieldResource.ResourceType.HoneyDew:
                    return honeyDew;
            }
            // Reached for None or for any value outside the four named cases.
            return 0;
        }

        public void SetResource(FieldResource.ResourceType in_ResourceType, float in_Value)
        {
            // Negative values are dropped and the field keeps its old value, so SetResource(Water,
            // -1) leaves water unchanged; zero is accepted.
            if(in_Value >= 0)
            {
                switch (in_ResourceType)
                {
                    case FieldResource.ResourceType.Nectar:
                        nectar = in_Value;
                        break;
                    case FieldResource.ResourceType.Pollen:
                        pollen = in_Value;
                        break;
                    case FieldResource.ResourceType.Water:
                        water = in_Value;
                        break;
                    case FieldResource.ResourceType.HoneyDew:
                        honeyDew = in_Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Adds field by field with no sign check, so a package holding negative amounts subtracts
        /// from this one.
        /// </summary>
        public void Add(ResourcePackage in_ResourcePackage)
        {
            nectar += in_ResourcePackage.nectar;
            pollen += in_ResourcePackage.pollen;
            water += in_ResourcePackage.water;
            honeyDew += in_ResourcePackage.honeyDew;
        }

        /// <summary>
        /// Unlike SetResource there is no sign check, so a negative in_Value subtracts and can
        /// leave the field below zero.
        /// </summary>
        public void Add(FieldResource.ResourceType in_ResourceType, float in_Value)
        {
            switch (in_ResourceType)
            {
                case FieldResource.ResourceType.Nectar:
                    nectar += in_Value;
                    break;
                case FieldResource.ResourceType.Pollen:
                    pollen += in_Value;
                    break;
                case FieldResource.ResourceType.Water:
                    water += in_Value;
                    break;
                case FieldResource.ResourceType.HoneyDew:
                    honeyDew += in_Value;
                    break;
            }
        }

        /// <summary>
        /// True if any single field is smaller, which makes it the exact negation of &gt;=.
        /// Example: p1 = (1,5,5,5) and p2 = (2,0,0,0) gives p1 &lt; p2 true, because nectar 1 &lt;
        /// 2, even though p1 is larger in the other three fields.
        /// </summary>
        public static bool operator < (ResourcePackage p1, ResourcePackage p2)
        {
            return p1.nectar < p2.nectar || p1.pollen < p2.pollen || p1.water < p2.water || p1.honeyDew < p2.honeyDew;
        }

        public static bool operator > (ResourcePackage p1, ResourcePackage p2)
        {
            return p1.nectar > p2.nectar && p1.pollen > p2.pollen && p1.water > p2.water && p1.honeyDew > p2.honeyDew;
        }

        /// <summary>
        /// True only if every field is at least as large. Example: stock (5,3,0,0) &gt;= cost
        /// (2,3,0,0) is true, while a cost of (2,4,0,0) makes it false.
        /// </summary>
        public static bool operator >= (ResourcePackage p1, ResourcePackage p2)
        {
            return p1.nectar >= p2.nectar && p1.pollen >= p2.pollen && p1.water >= p2.water && p1.honeyDew >= p2.honeyDew;
        }

        /// <summary>
        /// True if any field is smaller or equal, which makes it the exact negation of &gt; (all
        /// fields strictly greater).
        /// </summary>
        public static bool operator <= (ResourcePackage p1, ResourcePackage p2)
        {
            return p1.nectar <= p2.nectar || p1.pollen <= p2.pollen || p1.water <= p2.water || p1.honeyDew <= p2.honeyDew;
        }
    }
    //End class
} //End namespace
