/*
 * Pairs a JSORM subtype with a path; Load builds a fresh instance of that type, fills it from JSON
 * text, then sets loaded.
 */
using System;
using UnityEngine;

public class ConfigModule
{
	public JSORM orm;
	public string path; // @"strings/Elements._Tools.json"
	
	public Type ormType;
	
	public ConfigModule(Type ormType, string path)
	{
		this.ormType = ormType;
		this.path = path;
	}
	
	public bool loaded { get; private set; }
	
	public void Load(string jsonText)
	{
		// ormType must derive from JSORM and have a public parameterless constructor, or this line
		// throws.
		orm = (JSORM)Activator.CreateInstance(ormType);
		orm.Parse(jsonText);
		
		loaded = true;
	}
}
