// Stand-in for the Unity engine: cameras, frustum tests and GL lines. Nothing is drawn to a
// screen; GL keeps the lines of the current frame so that they can be read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Component
	{
		public float fieldOfView { get; set; } = 60;
		public float aspect { get; set; } = 16f / 9f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;

		/// <summary>
		/// The first live camera whose GameObject is tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Engine.Live<Camera>().Find(camera => camera.gameObject.tag == "MainCamera"); } }
		/// <summary>
		/// The camera rendering now, while Engine.PlayFrame renders it; null otherwise.
		/// </summary>
		public static Camera current { get; internal set; }
	}

	public static class GeometryUtility
	{
		/// <summary>
		/// The left, right, bottom, top, near and far planes of the camera's view, normals inward.
		/// </summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform transform = camera.transform;
			Vector3 position = transform.position;
			Vector3 forward = transform.rotation * Vector3.forward;
			Vector3 up = transform.rotation * Vector3.up;
			Vector3 right = transform.rotation * Vector3.right;
			float tanVertical = (float)Math.Tan(camera.fieldOfView * Math.PI / 360.0);
			float tanHorizontal = tanVertical * camera.aspect;

			return new Plane[]
			{
				new Plane(right + forward * tanHorizontal, position),
				new Plane(-right + forward * tanHorizontal, position),
				new Plane(up + forward * tanVertical, position),
				new Plane(-up + forward * tanVertical, position),
				new Plane(forward, position + forward * camera.nearClipPlane),
				new Plane(-forward, position + forward * camera.farClipPlane)
			};
		}

		/// <summary>
		/// False when the box lies wholly behind one of the planes.
		/// </summary>
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				Vector3 e = bounds.extents;
				float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
				if (plane.GetDistanceToPoint(bounds.center) + reach < 0)
					return false;
			}
			return true;
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
		}

		public bool SetPass(int pass)
		{
			return true;
		}
	}

	public static class GL
	{
		public struct Line
		{
			public Vector3 start;
			public Vector3 end;
			public Color color;
			public Camera camera;
		}

		public const int LINES = 1;

		internal static readonly List<Line> s_lines = new List<Line>();
		private static Color s_color = new Color(1, 1, 1);
		private static Vector3? s_start = null;

		/// <summary>
		/// The lines drawn in the current frame, each with the camera that was rendering.
		/// </summary>
		public static IReadOnlyList<Line> renderedLines { get { return s_lines; } }

		// - Public Methods
		public static void Begin(int mode)
		{
			s_start = null;
		}
		public static void End()
		{
			s_start = null;
		}
		public static void Color(Color c)
		{
			s_color = c;
		}
		/// <summary>
		/// Every second vertex closes a line from the one before it.
		/// </summary>
		public static void Vertex(Vector3 v)
		{
			if (s_start == null)
			{
				s_start = v;
				return;
			}

			s_lines.Add(new Line { start = s_start.Value, end = v, color = s_color, camera = Camera.current });
			s_start = null;
		}
	}
}
