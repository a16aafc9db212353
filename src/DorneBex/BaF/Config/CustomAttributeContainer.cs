/*
 * Holds custom attributes in a Unity asset and finds one by type.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class CustomAttributeContainer : ScriptableObject
	{
		public List<CustomAttribute> customAttributes = new List<CustomAttribute>();

		public CustomAttribute GetCustomAttribute(CustomAttribute.AttributeType in_CustomAttributeType)
		{
			// Returns default on no match; throws if duplicates share the type.
			return customAttributes.Where(attribute => attribute.type == in_CustomAttributeType).SingleOrDefault();
		}
	}
}
