/*
 * An inspector attribute that takes its allowed strings from a public static string[] field, found
 * by reflection on the given type. A missing, null or wrongly typed field is logged and leaves the
 * list null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

public class StringDropdownAttribute : PropertyAttribute
{
	public String[] allowed;

	public StringDropdownAttribute(Type classType, String fieldName)
	{
		FieldInfo field = classType.GetField(fieldName, BindingFlags.Static | BindingFlags.Public);
		if (field != null)
		{
			object value = field.GetValue(null);
			if (value == null)
			{
				Debug.LogWarning("[StringDropdownAttribute] Value not found (" + classType + "."+fieldName+")");
			}
			else if (value is String[])
			{
				allowed = value as String[];
			}
			else
			{
				Debug.LogWarning("[StringDropdownAttribute] "+ classType+"." + fieldName + " is not of type string[]");
			}
		}
		else
		{
			Debug.LogWarning("[StringDropdownAttribute] Field not found (" + classType + "." + fieldName + ")");
		}

		// An empty array is also turned into null, so allowed ends up either null or non-empty.
		if (allowed != null && allowed.Length == 0)
		{
			Debug.LogWarning("[StringDropdownAttribute] List is empty");
			allowed = null;
		}
	}
}
