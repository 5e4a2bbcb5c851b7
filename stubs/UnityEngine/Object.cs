// Stand-in for the Unity engine: objects, game objects and components, kept plain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags
	{
		NotEditable = 8
	}

	public class Object
	{
		private bool m_destroyed = false;

		public string name { get; set; }
		public HideFlags hideFlags { get; set; }

		// - Public Methods
		/// <summary>
		/// Destroys at once; a destroyed object compares equal to null, as in the engine.
		/// </summary>
		public static void Destroy(Object obj)
		{
			obj.m_destroyed = true;
			if (obj is GameObject gameObject)
				foreach (Component component in gameObject.m_components)
					Destroy(component);

			Engine.s_components.Remove(obj as Component);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.m_destroyed;
			bool yNull = (object)y == null || y.m_destroyed;
			if (xNull || yNull)
				return xNull && yNull;

			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}
		public override bool Equals(object other)
		{
			return other is Object obj && this == obj;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class ScriptableObject : Object
	{
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
		}

		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }

		// - Public Methods
		public T AddComponent<T>() where T : Component
		{
			T component = Activator.CreateInstance<T>();
			component.gameObject = this;
			m_components.Add(component);
			Engine.s_components.Add(component);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	/// <summary>
	/// A root transform: no parent, so its lossy scale is its local scale.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 position { get; set; } = Vector3.zero;
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 lossyScale { get { return localScale; } }
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, localScale); } }
	}

	public class SphereCollider : Component
	{
		public float radius { get; set; } = 0.5f;
	}

	/// <summary>
	/// A default box collider: centered on its transform, size one.
	/// </summary>
	public class BoxCollider : Component
	{
		/// <summary>
		/// The world-space axis-aligned box around the collider's eight transformed corners.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Matrix4x4 matrix = transform.localToWorldMatrix;
				Vector3 min = matrix.MultiplyPoint3x4(new Vector3(-0.5f, -0.5f, -0.5f));
				Vector3 max = min;
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = matrix.MultiplyPoint3x4(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
					min = Vector3.Min(min, corner);
					max = Vector3.Max(max, corner);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}
}
