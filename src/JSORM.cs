using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// JSORM.cs
/// Object Relational Mapper for Unity3D and JSON.
/// </summary>
public class JSORM
{
	/// <summary>
	/// Initializes a new instance of the <see cref="JSORM"/> class.
	/// </summary>
	public JSORM() { }
	
	/// <summary>
	/// Parser method for JSON.
	/// </summary>
	/// <param name="jsonText">Json text.</param>
	/// <param name="dynamicConvert">If set to <c>true</c> dynamic convert.</param>
	public void Parse(string jsonText, bool dynamicConvert)
	{
		Hashtable obj = (Hashtable)JSON.JsonDecode(jsonText);
		// A null decode is taken as a parse error, so a valid non-object root also fails the cast
		// or this check.
		if(obj == null)
			throw new Exception("Error parsing json at line: " + JSON.GetLastErrorLine());
		
		Map(this, obj, dynamicConvert);
	}

	/// <summary>
	/// Parser method for JSON.
	/// </summary>
	/// <param name="jsonText">Json text.</param>
	public void Parse(string jsonText) { Parse(jsonText, false); }

	/// <summary>
	/// Map JSON onto object by iterating over fields.
	/// </summary>
	/// <param name="o">O.</param>
	/// <param name="json">Json.</param>
	/// <param name="dynamicConvert">If set to <c>true</c> dynamic convert.</param>
	public static void Map(object o, Hashtable json, bool dynamicConvert)
	{
		FieldInfo[] fields = o.GetType().GetFields(BindingFlags.Instance|BindingFlags.Public|BindingFlags.FlattenHierarchy);

		foreach(FieldInfo field in fields)
		{
			// Only public instance fields are mapped; those missing from the JSON keep their
			// current value.
			if(!json.ContainsKey(field.Name))
			{
				Debug.LogWarning("Missing field " + field.Name + " in JSON");
				continue;
			}
			
			try
			{
				// We're going to do something bad - unit tests required
				if(field.FieldType == typeof(int))
				{
					// Dynamic mode expects integers as strings, with null read as zero; otherwise
					// the decoder's number is cast through float.
					if(dynamicConvert)
						field.SetValue(o, int.Parse((string)(json[field.Name] == null ? "0" : json[field.Name])));
					else
						field.SetValue(o, (int)(float)json[field.Name]);
				}
				else if(field.FieldType == typeof(float))
				{
					if (json[field.Name] is float)
						field.SetValue(o, (float)json[field.Name]);
					else
						field.SetValue(o, (float)(double)json[field.Name]);
				}
				else if(field.FieldType == typeof(string))
					field.SetValue(o, (string)json[field.Name]);
				else if(field.FieldType == typeof(bool))
					field.SetValue(o, (bool)json[field.Name]);
				else if(field.FieldType.IsSubclassOf(typeof(JSORM)))
				{
					JSORM obj = (JSORM)Activator.CreateInstance(field.FieldType);
					// A nested object is always created anew, replacing any existing instance.
					Map(obj, (Hashtable)(json[field.Name]), dynamicConvert);
					field.SetValue(o, obj);
				}
				else if(field.FieldType.IsGenericType)
				{
					// We should only be dealing with collections of class types, which currently are limited to 2-element generics.
					// For expansion's sake, perhaps consider a more robust generic system here.
					object collection = Activator.CreateInstance(field.FieldType);
					field.SetValue(o, collection);
					
					if (field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						PopulateList(collection, (ArrayList)json[field.Name], dynamicConvert);
					}
					else if (field.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
					{
						PopulateDictionary(collection, (Hashtable)json[field.Name], dynamicConvert);
					}
				}
				else if(field.FieldType.IsEnum)
				{
					string value = (string)json[field.Name];
					field.SetValue(o, Enum.Parse(field.FieldType, value));
				}
				else
				{
					Debug.Log("Unsupported serialization type: " + field.FieldType.ToString());
				}
			}
			catch(System.InvalidCastException e)
			{
				Debug.LogError(field.Name + ": " + e);
			}
		}
	}

	private static void PopulateList(object collection, ArrayList list, bool dynamicConvert)
	{
		Type elementType = collection.GetType().GetGenericArguments()[0];
		IList pcollection = ((IList)collection);

		foreach (object obj in list)
		{
			if (elementType.IsSubclassOf(typeof(JSORM)))
			{
				JSORM element = (JSORM)Activator.CreateInstance(elementType);
				Map(element, (Hashtable)obj, dynamicConvert);
				pcollection.Add(element);
			}
			else if (elementType.IsGenericType) // Nested generic.
			{
				object element = Activator.CreateInstance(elementType);
		
				// Nested generics other than List are added empty.
				if (elementType.GetGenericTypeDefinition() == typeof(List<>))
				{
					PopulateList(element, (ArrayList)(obj), dynamicConvert);
				}
				
				pcollection.Add(element);
			}
			else
			{
				// Convert.ChangeType throws on a null element or a value that cannot be converted.
				pcollection.Add(Convert.ChangeType(obj, elementType));
			}
		}
	}
	
	private static void PopulateDictionary(object collection, Hashtable table, bool dynamicConvert)
	{
		// Solely assume that the first element is a string.
		// Get the second element for generic argument test.
		
		Type elementType = collection.GetType().GetGenericArguments()[1];
		
		IDictionary pcollection = ((IDictionary)collection);
		foreach (DictionaryEntry entry in table)
		{
			if (elementType.IsSubclassOf(typeof(JSORM)))
			{
				JSORM element = (JSORM)(Activator.CreateInstance(elementType));
				Map(element, (Hashtable)(entry.Value), dynamicConvert);
				// Keys must be strings, and Add throws on a repeated key.
				pcollection.Add((string)entry.Key, element);
			}
			else
			{
				pcollection.Add((string)entry.Key, Convert.ChangeType(entry.Value, elementType));
			}
		}
	}
}
