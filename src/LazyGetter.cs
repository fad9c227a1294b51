/*
 * Caches scene components found by tag and keys them by type. Each LGT<T> looks up its component
 * through Hierarchy.GetComponentWithTag on first read, using the type name as the tag unless one
 * is given. LazyGetter.Get<T> then picks the getter registered for T.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public abstract class LGTBase
{
	public Type type;
}

public class LGT<T> : LGTBase where T : Component
{
	T _value;
	public string tag;

	public LGT(string tag)
	{
		this.tag = tag;
		this.type = typeof(T);
	}

	public LGT()
	{
		this.tag = typeof(T).ToString();
		this.type = typeof(T);
	}

	public T value
	{
		get
		{
			if (_value == null)
				_value = Hierarchy.GetComponentWithTag<T>(tag);
			return _value;
		}
	}
}

public class LazyGetter {

	Dictionary<Type, LGTBase> 	components = new Dictionary<Type, LGTBase>();

	public LazyGetter(params LGTBase[] getters)
	{
		foreach (var item in getters)
			components.Add(item.type, item);
	}

	public T Get<T>() where T : Component
	{
		// The dictionary indexer throws when no getter was registered for T.
		var entry = components[typeof(T)];
		var getter = (LGT<T>)entry;
		return getter.value;
	}
}
