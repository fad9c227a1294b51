// Stand-in for Unity's GameObject and Component: components, tags, layers, activity, find and SendMessage by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad, isPrefab;
		bool selfActive = true;
		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws when a tag that is not
		/// defined in the project is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] types) {
			this.name = name;
			transform = (Transform)AddComponentInternal(typeof(Transform));
			EngineHost.sceneObjects.Add(this);
			foreach (Type t in types) AddComponent(t);
		}

		public bool activeSelf { get { return selfActive; } internal set { selfActive = value; } }
		public bool activeInHierarchy { get { return !destroyed && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) {
			if (selfActive == value) return;
			var before = EngineHost.ActiveBehaviours(this);
			selfActive = value;
			EngineHost.ActivityChanged(this, before);
		}
		public void SetActiveRecursively(bool value) {
			SetActive(value);
			foreach (Transform c in transform.children.ToArray()) c.gameObject.SetActiveRecursively(value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) {
			Component c = AddComponentInternal(t);
			EngineHost.AwakePending();
			return c;
		}
		internal Component AddComponentInternal(Type t) {
			var c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			if (!(c is Transform)) EngineHost.pendingAwake.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type t) { return components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() where T : class { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() where T : class { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type t) {
			if (!activeInHierarchy) return null;
			Component c = GetComponent(t);
			if (c != null) return c;
			foreach (Transform child in transform.children) if ((c = child.gameObject.GetComponentInChildren(t)) != null) return c;
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class {
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive) where T : class {
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
		}

		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				GameObject root = Live().FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
				return root == null ? null : root.transform.Find(parts[1])?.gameObject;
			}
			return Live().FirstOrDefault(g => g.name == name);
		}
		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag, while Unity throws for both.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Live().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Live().Where(g => g.tag == tag).ToArray(); }
		static IEnumerable<GameObject> Live() { return EngineHost.sceneObjects.ToArray().Where(g => g.activeInHierarchy); }

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value, SendMessageOptions options) {
			if (!Deliver(method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void SendMessageUpwards(string method, object value, SendMessageOptions options) {
			bool any = false;
			for (Transform t = transform; t != null; t = t.parent) any |= t.gameObject.Deliver(method, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options) {
			if (!Broadcast(method, value) && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}
		bool Broadcast(string method, object value) {
			if (!activeInHierarchy) return false;
			bool any = Deliver(method, value);
			foreach (Transform child in transform.children.ToArray()) any |= child.gameObject.Broadcast(method, value);
			return any;
		}

		internal bool Deliver(string method, object value) {
			if (!activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in components.ToArray()) {
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = EngineHost.FindMethod(c.GetType(), method, value == null ? -1 : 1);
				if (m == null) continue;
				any = true;
				ParameterInfo[] ps = m.GetParameters();
				object arg = ps.Length == 1 && value == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : value;
				EngineHost.Invoke(c, m, ps.Length == 0 ? null : new[] { arg });
			}
			return any;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		// As Unity: a component's name is its GameObject's.
		public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string m) { gameObject.SendMessage(m); }
		public void SendMessageUpwards(string m, object v, SendMessageOptions o) { gameObject.SendMessageUpwards(m, v, o); }

		/// <summary>Called by the frame loop once per frame after LateUpdate on live, enabled components of active objects.</summary>
		protected internal virtual void EngineTick() { }
		/// <summary>Instantiate: copies the source's fields, remapping references inside the cloned hierarchy.</summary>
		internal virtual void CloneFrom(Component source, Dictionary<Object, Object> map) { CopyFields(source, this, map); }
	}

	public class Behaviour : Component {
		internal bool enabledField = true;
		public bool enabled {
			get { return enabledField; }
			set {
				if (enabledField == value) return;
				bool was = EngineHost.IsLive(this);
				enabledField = value;
				EngineHost.LiveChanged(this, was);
			}
		}
	}
}
