// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour and
// MonoBehaviour, with Unity's life cycle (Awake and OnEnable on activation, OnDisable, Destroy at the
// end of the frame) and Instantiate cloning a hierarchy with its inside references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		[NonSerialized] internal bool Destroyed;

		static bool IsNull(Object o) { return (object)o == null || o.Destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Destroyed at the end of the frame, with its children.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
				Host.PendingDestroy.Add(obj);
		}

		public static Object Instantiate(Object original)
		{
			Transform t = ((original as GameObject) ?? ((Component)original).gameObject).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		/// <summary>
		/// Clones the whole hierarchy of the original. Fields that refer to objects inside it point
		/// at the clone's own objects; the clone is activated (Awake, OnEnable) when the original is
		/// active itself, even under an inactive prefab holder.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (original as GameObject) ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = CloneTree(source, null, map);
			foreach (KeyValuePair<object, object> pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.SetActive(source.activeSelf);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			clone.Active = parent != null && source.activeSelf;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.SetLocal(parent, source.transform.localPosition, source.transform.localRotation, source.transform.localScale);
			foreach (Component c in source.Components)
				if (!(c is Transform))
					map[c] = clone.AddRaw(c.GetType());
			foreach (Transform child in source.transform.Children)
				CloneTree(child.gameObject, clone.transform, map);
			return clone;
		}

		/// <summary>
		/// Copies what Unity serialises: the engine's own fields, and the public fields of game
		/// classes. Plain serialisable objects and lists are copied by value.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && (f.IsPublic || t.Assembly == typeof(Object).Assembly))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			if (v is Object)
				return map.TryGetValue(v, out object mapped) ? mapped : v;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					r.SetValue(CopyValue(a.GetValue(i), map), i);
				return r;
			}
			// Any class instance is copied here, while Unity copies only fields whose class is
			// marked Serializable.
			object copy = Activator.CreateInstance(v.GetType(), true);
			if (v is IList list)
				foreach (object item in list)
					((IList)copy).Add(CopyValue(item, map));
			else
				CopyFields(v, copy, map);
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool Active = true;
		internal List<Component> Components = new List<Component>();
		public Transform transform { get; private set; }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = (Transform)AddRaw(typeof(Transform));
			Host.Objects.Add(this);
		}

		public bool activeSelf { get { return Active; } }
		public bool activeInHierarchy { get { return Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// This compares the strings only; Unity also reports an error when the tag is not defined
		/// in the project.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (value == Active)
				return;
			bool wasActive = activeInHierarchy;
			if (!value)
				Host.Deactivate(this);
			Active = value;
			if (!wasActive && activeInHierarchy)
				Host.Activate(this);
		}

		internal Component AddRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			c.name = name;
			Components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)AddRaw(typeof(T));
			if (activeInHierarchy)
				Host.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return Components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return Tree(this).SelectMany(g => g.Components.OfType<T>()).ToArray(); }

		static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (Transform child in g.transform.Children.ToList())
				if (child.gameObject.Active)
					foreach (GameObject d in Tree(child.gameObject))
						yield return d;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.GetComponent<T>() != null)
					return t.GetComponent<T>();
			return default(T);
		}

		/// <summary>Calls the named method, private ones too, on every component that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in Components.ToList())
				Host.Call(c, methodName, value);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject Owner;
		public GameObject gameObject { get { return Owner; } internal set { Owner = value; } }
		public Transform transform { get { return Owner.transform; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public T GetComponent<T>() { return Owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return Owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return Owner.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return Owner.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		bool Enabled = true;
		[NonSerialized] internal bool Awoken, Started;

		public bool enabled
		{
			get { return Enabled; }
			set
			{
				if (value == Enabled)
					return;
				Enabled = value;
				if (gameObject.activeInHierarchy)
				{
					if (value) Host.Wake(this);
					else Host.Call(this, "OnDisable");
				}
			}
		}

		public bool isActiveAndEnabled { get { return Enabled && Awoken && !Destroyed && gameObject.activeInHierarchy; } }

		/// <summary>The engine's own per-frame work, after Update.</summary>
		internal virtual void Tick() { }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield now; the host resumes it later.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { Routine = routine, Owner = this };
			Host.Advance(c);
			return c;
		}

		public void StopAllCoroutines() { Host.Coroutines.RemoveAll(c => c.Owner == this); }
	}

	public class Coroutine
	{
		internal IEnumerator Routine;
		internal MonoBehaviour Owner;
		internal int YieldFrame;
		internal float ResumeTime;
	}

	public class YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}
