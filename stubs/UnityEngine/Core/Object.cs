// Stand-in for Unity's Object: names, destroyed-equals-null, deferred Destroy, DontDestroyOnLoad, Instantiate as a deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int nextId = 1;
		readonly int id = nextId++;
		internal bool destroyed;
		public virtual string name { get; set; }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return id; }
		/// <summary>
		/// Uses the short type name, as in "name (GameObject)". Unity writes the full type name, as
		/// in "name (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return id; }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if ((object)o != null) EngineHost.QueueDestroy(o, Time.time + t); }
		public static void DestroyImmediate(Object o) { if ((object)o != null) EngineHost.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o) {
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type t) {
			var list = new List<Object>();
			foreach (GameObject go in EngineHost.sceneObjects.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (t.IsAssignableFrom(typeof(GameObject))) list.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && t.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object clone = Instantiate(original);
			Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return clone;
		}

		public static Object Instantiate(Object original) {
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// Any other Object, such as a ScriptableObject, is copied field by field with no deep
			// copy. The clone keeps the source's instance ID, hash code and name, and it shares
			// the source's reference fields. Unity instead gives the clone a new ID, appends
			// (Clone) to the name and copies serialized fields.
			if (source == null) return (Object)original.MemberwiseClone();
			var map = new Dictionary<Object, Object>();
			EngineHost.suspendAwake++;
			GameObject copy;
			try {
				copy = CloneHierarchy(source, null, map);
				foreach (var pair in map.ToArray()) {
					if (pair.Key is Component from && !(from is Transform)) ((Component)pair.Value).CloneFrom(from, map);
				}
				copy.name = source.name + "(Clone)";
			} finally { EngineHost.suspendAwake--; }
			EngineHost.AwakePending();
			return original is GameObject ? copy : map[original];
		}

		static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(src.name);
			map[src] = go;
			go.tag = src.tag; go.layer = src.layer; go.activeSelf = src.activeSelf;
			Transform st = src.transform, t = go.transform;
			if (parent != null) t.parentInternal = parent;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[st] = t;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component n = go.AddComponentInternal(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
				map[c] = n;
			}
			foreach (Transform child in st.children.ToArray()) CloneHierarchy(child.gameObject, t, map);
			return go;
		}

		static bool Serialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((Serialized(f) && SerializableType(f.FieldType)) || (t.Assembly == typeof(Object).Assembly && !f.IsInitOnly)) f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}
		// As Unity: a field of a class its serializer does not know (delegates, events, dictionaries) keeps its initial value.
		static bool SerializableType(Type t) {
			return t.IsValueType || t.IsArray || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				|| (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map) {
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is GUIStyle style) return new GUIStyle(style);
			if (v is Array a) {
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map));
				return n;
			}
			if (t.IsValueType || !t.IsSerializable || t.Assembly == typeof(Object).Assembly || t.Namespace?.StartsWith("System") == true) return v;
			// As Unity's serializer: a class without a parameterless constructor is made without running one.
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				f.SetValue(copy, Serialized(f) ? CopyValue(f.GetValue(v), map) : f.GetValue(v));
			return copy;
		}
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		/// <summary>
		/// Sends no Awake or OnEnable message. Unity calls both on a newly created
		/// ScriptableObject.
		/// </summary>
		public static ScriptableObject CreateInstance(Type t) { return (ScriptableObject)Activator.CreateInstance(t, true); }
	}
}
