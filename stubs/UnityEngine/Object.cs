// Stand-in for the Unity engine (UnityEngine), not the engine itself: objects, components and the
// hierarchy that the project's scripts use, with no scene, no update loop and no renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		public HideFlags hideFlags { get; set; }

		/// <summary>
		/// The stand-in holds no engine resources; a destroyed GameObject leaves its parent.
		/// </summary>
		public static void DestroyImmediate(Object obj)
		{
			if(obj is GameObject gameObject) gameObject.transform.parent = null;
		}
	}

	public sealed class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();

		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Calls the parameterless method of that name, public or not, on each MonoBehaviour.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach(MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
				method?.Invoke(behaviour, null);
			}
		}

		/// <summary>
		/// This object's components first, then each child's, depth-first in child order.
		/// </summary>
		internal IEnumerable<T> ComponentsInChildren<T>()
		{
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.ComponentsInChildren<T>()));
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name
		{
			get => gameObject.name;
			set => gameObject.name = value;
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.ComponentsInChildren<T>().ToArray();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	/// <summary>
	/// Position only: the object has no rotation or scale, so local and world space differ by the
	/// position alone.
	/// </summary>
	public sealed class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 position { get; set; }
		public Vector3 forward { get; private set; } = new Vector3(0, 0, 1);
		public int childCount => children.Count;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				parentTransform?.children.Add(this);
			}
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			return this.position + position;
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return direction;
		}

		public void LookAt(Vector3 worldPosition)
		{
			forward = (worldPosition - position).normalized;
		}
	}
}
