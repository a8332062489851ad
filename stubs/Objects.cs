// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour
// and Transform, with Instantiate cloning a GameObject with its children and components. The
// player loop that sends the messages is in Engine.cs.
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
		internal bool destroyed;

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		/// <summary>
		/// Destruction here happens at once and takes only a GameObject, unlike Unity, whose
		/// Destroy accepts any Object and destroys it at the end of the current frame.
		/// </summary>
		public static void Destroy(GameObject obj) => obj.Kill();

		/// <summary>
		/// The root of the target's hierarchy is kept here, unlike Unity, which warns when the
		/// target is not a root object and does not keep it.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var t = (target as GameObject ?? ((Component)target).gameObject).transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		/// <summary>
		/// Clones the object with its children and components: public and [SerializeField] fields are
		/// copied, and a field that points inside the original points to the clone's counterpart.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
		{
			var map = new Dictionary<object, object>();
			var clone = Copy(original, parent, map);
			clone.name = original.name + "(Clone)";
			foreach (var (from, to) in map)
				for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(GameObject); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
						{
							var value = f.GetValue(from);
							// A field holding a list or array ends up sharing the original's
							// instance, unlike Unity, which gives the clone its own copy of
							// serialized collections.
							f.SetValue(to, value is Object && map.TryGetValue(value, out var inside) ? inside : value);
						}
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Engine.Awake(clone);
			return clone;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
			map[original.transform] = copy.transform;
			copy.transform.parent = parent;
			foreach (var c in original.components.Where(c => c is not Transform))
				map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (var child in original.transform.children)
				Copy(child.gameObject, copy.transform, map);
			map[original] = copy;
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool active = true, kept;
		internal readonly List<Component> components = new();

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

		internal T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value) Engine.Awake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = Attach(new T());
			Engine.Awake(this);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		/// <summary>
		/// A name containing '/' is matched as a whole name here, unlike Unity, which reads it as a
		/// path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

		internal void Kill()
		{
			if (destroyed) return;
			foreach (var o in Tree().ToList())
			{
				o.destroyed = true;
				o.components.ForEach(c => c.destroyed = true);
				Engine.objects.Remove(o);
			}
			transform.parent = null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public Component[] GetComponentsInChildren(Type type) =>
			gameObject.Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
	}

	/// <summary>
	/// A component that the player loop sends Awake, Start, FixedUpdate, Update and OnGUI by name.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool awoken, started;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.After(this, methodName, time, repeatRate, () => Engine.Send(this, methodName));

		public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.name == methodName);

		/// <summary>
		/// Nothing is returned here, unlike Unity, which returns a Coroutine that StopCoroutine can
		/// take.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		/// <summary>
		/// Setting the parent keeps the world position and rotation, as Unity's does.
		/// </summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				var (p, r) = (position, rotation);
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				(position, rotation) = (p, r);
			}
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public void LookAt(Transform target) => LookAt(target.position);

		public void LookAt(Vector3 worldPosition)
		{
			if (worldPosition - position != Vector3.zero) rotation = Quaternion.LookRotation(worldPosition - position);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is ignored, so adding a component adds nothing else here, unlike
		/// Unity, which adds the required component too.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}
}
