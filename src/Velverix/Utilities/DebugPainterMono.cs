using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velverix.Utilities
{
	/// <summary>
	/// Keeps the shapes queued through DebugPainter and draws them with GL lines each time the draw
	/// camera renders. Drawn and expired entries go back to pools that GetEmpty* hands out again.
	/// </summary>
	public class DebugPainterMono : MonoBehaviour
	{
		private const int CircleSegments = 32;

		private static DebugPainterMono	s_painter = null;
		private static Camera			s_debugDrawCamera = null;
		private static Material			s_lineMaterial = null;

		private readonly List<DebugLine>	m_lines = new List<DebugLine>();
		private readonly List<DebugBounds>	m_bounds = new List<DebugBounds>();
		private readonly List<DebugCircle>	m_circles = new List<DebugCircle>();
		private readonly List<DebugCircle>	m_spheres = new List<DebugCircle>();
		private readonly Stack<DebugLine>	m_freeLines = new Stack<DebugLine>();
		private readonly Stack<DebugBounds>	m_freeBounds = new Stack<DebugBounds>();
		private readonly Stack<DebugCircle>	m_freeCircles = new Stack<DebugCircle>();

		// - Public Static Methods
		/// <summary>
		/// Creates the painter's GameObject on first use and again if it was destroyed.
		/// </summary>
		public static DebugPainterMono GetPainter()
		{
			if (s_painter == null)
				s_painter = new GameObject("DebugPainter").AddComponent<DebugPainterMono>();

			return s_painter;
		}
		/// <summary>
		/// The camera set through SetDebugDrawCamera, Camera.main while none is set.
		/// </summary>
		public static Camera GetDebugDrawCamera()
		{
			return s_debugDrawCamera != null ? s_debugDrawCamera : Camera.main;
		}
		public static void SetDebugDrawCamera(Camera camera)
		{
			s_debugDrawCamera = camera;
		}

		// - Public Methods
		public DebugLine GetEmptyDebugLine()
		{
			DebugLine line = m_freeLines.Count > 0 ? m_freeLines.Pop() : new DebugLine();
			line.Reset();
			return line;
		}
		public DebugBounds GetEmptyDebugBounds()
		{
			DebugBounds bounds = m_freeBounds.Count > 0 ? m_freeBounds.Pop() : new DebugBounds();
			bounds.Reset();
			return bounds;
		}
		public DebugCircle GetEmptyDebugCircle()
		{
			DebugCircle circle = m_freeCircles.Count > 0 ? m_freeCircles.Pop() : new DebugCircle();
			circle.Reset();
			return circle;
		}
		public void DrawLine(DebugLine line)
		{
			m_lines.Add(line);
		}
		public void DrawBounds(DebugBounds bounds)
		{
			m_bounds.Add(bounds);
		}
		/// <summary>
		/// A circle lies in the XY plane, the 2D plane of DrawRect and DrawOctagon.
		/// </summary>
		public void DrawCircle(DebugCircle circle)
		{
			m_circles.Add(circle);
		}
		/// <summary>
		/// A sphere is drawn as three circles, in the XY, XZ and YZ planes.
		/// </summary>
		public void DrawSphere(DebugCircle sphere)
		{
			m_spheres.Add(sphere);
		}

		// - Private Methods
		void OnRenderObject()
		{
			if (Camera.current != GetDebugDrawCamera())
				return;

			if (s_lineMaterial == null)
				s_lineMaterial = new Material(Shader.Find("Hidden/Internal-Colored"));

			s_lineMaterial.SetPass(0);
			GL.Begin(GL.LINES);
			Render(m_lines, m_freeLines, line => line.destroyTime, line =>
			{
				GL.Color(line.color);
				GL.Vertex(line.start);
				GL.Vertex(line.end);
			});
			Render(m_circles, m_freeCircles, circle => circle.destroyTime, circle => DrawRing(circle.center, circle.radius, circle.color, Vector3.right, Vector3.up));
			Render(m_spheres, m_freeCircles, sphere => sphere.destroyTime, sphere =>
			{
				DrawRing(sphere.center, sphere.radius, sphere.color, Vector3.right, Vector3.up);
				DrawRing(sphere.center, sphere.radius, sphere.color, Vector3.right, Vector3.forward);
				DrawRing(sphere.center, sphere.radius, sphere.color, Vector3.up, Vector3.forward);
			});
			Render(m_bounds, m_freeBounds, box => box.destroyTime, DrawBox);
			GL.End();
		}

		/// <summary>
		/// Draws every shape whose destroyTime has not passed, then hands the one-frame shapes
		/// (negative destroyTime) and the expired ones back to the pool.
		/// </summary>
		private static void Render<T>(List<T> shapes, Stack<T> pool, Func<T, float> destroyTime, Action<T> draw)
		{
			int kept = 0;
			for (int i = 0; i < shapes.Count; i++)
			{
				T shape = shapes[i];
				float time = destroyTime(shape);
				bool expired = time >= 0.0f && Time.time > time;
				if (expired == false)
					draw(shape);

				if (expired || time < 0.0f)
					pool.Push(shape);
				else
					shapes[kept++] = shape;
			}
			shapes.RemoveRange(kept, shapes.Count - kept);
		}

		private static void DrawRing(Vector3 center, float radius, Color color, Vector3 axisA, Vector3 axisB)
		{
			GL.Color(color);
			Vector3 previous = center + axisA * radius;
			for (int i = 1; i <= CircleSegments; i++)
			{
				float angle = i * 2.0f * Mathf.PI / CircleSegments;
				Vector3 next = center + (axisA * Mathf.Cos(angle) + axisB * Mathf.Sin(angle)) * radius;
				GL.Vertex(previous);
				GL.Vertex(next);
				previous = next;
			}
		}

		/// <summary>
		/// The 12 edges of the box around bounds.center with bounds.extents, turned by rotation.
		/// </summary>
		private static void DrawBox(DebugBounds box)
		{
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
			{
				Vector3 sign = new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1);
				corners[i] = box.bounds.center + box.rotation * Vector3.Scale(sign, box.bounds.extents);
			}

			GL.Color(box.color);
			// An edge joins two corners that differ in one axis only.
			for (int i = 0; i < 8; i++)
			{
				for (int axis = 1; axis < 8; axis <<= 1)
				{
					if ((i & axis) == 0)
					{
						GL.Vertex(corners[i]);
						GL.Vertex(corners[i | axis]);
					}
				}
			}
		}
	}
}
