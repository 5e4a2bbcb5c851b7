/*
 * Provides static calls that draw debug lines, rectangles, octagons, circles, spheres and boxes.
 * Each primitive call fetches a record from the painter component, fills in shape and colour, and
 * passes it to the matching painter method. A zero duration leaves destroyTime at its -1 default,
 * while any other duration stores an absolute Time.time expiry. Rectangles and octagons are built
 * entirely from DrawLine calls.
 */
using UnityEngine;

namespace Velverix.Utilities
{
	public class DebugLine
	{
		public Vector3 start;
		public Vector3 end;
		public Color color;
		/// <summary>
		/// -1 is the initial value and the value Reset restores; a non-zero duration replaces it
		/// with an absolute game time.
		/// </summary>
		public float destroyTime = -1.0f;

		public void Reset()
		{
			destroyTime = -1.0f;
		}
	}

	public class DebugBounds
	{
		public Bounds bounds;
		public Color color;
		public Quaternion rotation = Quaternion.identity;
		public Matrix4x4 worldMatrix = Matrix4x4.identity;
		public float destroyTime = -1.0f;

		/// <summary>
		/// DrawBounds(Bounds) sets neither rotation nor worldMatrix, so those records keep whatever
		/// these fields hold, which Reset and the initializers set to identity.
		/// </summary>
		public void Reset()
		{
			rotation = Quaternion.identity;
			worldMatrix = Matrix4x4.identity;
			destroyTime = -1.0f;
		}
	}


	public class DebugCircle
	{
		public Vector3 center;
		public float radius;
		public Color color;
		public float destroyTime = -1.0f;

		public void Reset()
		{
			destroyTime = -1.0f;
		}
	}

	public static class DebugPainter
	{
		/// <summary>
		/// Forwards to DebugPainterMono; the culling in DrawBounds uses an explicit camera or
		/// Camera.main, not this property.
		/// </summary>
		public static Camera Camera { get { return DebugPainterMono.GetDebugDrawCamera(); } set { DebugPainterMono.SetDebugDrawCamera(value); } }

		/// <summary>
		/// All eight points lie at distance radius from center at 45° steps, which gives a regular
		/// octagon. The corner points start on the square of half-side radius and are pulled in
		/// along their diagonal; with center (0,0) and radius 1, topLeft moves from (-1,-1) to
		/// about (-0.707,-0.707).
		/// </summary>
		public static void DrawOctagon(Vector2 center, float radius, Color color, float duration = 0.0f)
		{
			Vector2 topLeft = new Vector2(center.x - radius, center.y - radius);
			Vector2 top = new Vector2(center.x, center.y - radius);
			Vector2 topRight = new Vector2(center.x + radius, center.y - radius);
			Vector2 left = new Vector2(center.x - radius, center.y);
			Vector2 right = new Vector2(center.x + radius, center.y);
			Vector2 bottomLeft = new Vector2(center.x - radius, center.y + radius);
			Vector2 bottom = new Vector2(center.x, center.y + radius);
			Vector2 bottomRight = new Vector2(center.x + radius, center.y + radius);

			topLeft = center + ((topLeft - center).normalized * radius);
			topRight = center + ((topRight - center).normalized * radius);
			bottomLeft = center + ((bottomLeft - center).normalized * radius);
			bottomRight = center + ((bottomRight - center).normalized * radius);

			DrawLine(topLeft, top, color, duration);
			DrawLine(top, topRight, color, duration);
			DrawLine(topRight, right, color, duration);
			DrawLine(right, bottomRight, color, duration);
			DrawLine(bottomRight, bottom, color, duration);
			DrawLine(bottom, bottomLeft, color, duration);
			DrawLine(bottomLeft, left, color, duration);
			DrawLine(left, topLeft, color, duration);
		}

		/// <summary>
		/// The Vector2 center becomes a Vector3 with z 0. DrawSphere fills the same record type but
		/// sends it to painter.DrawSphere instead.
		/// </summary>
		public static void DrawCircle(Vector2 center, float radius, Color color, float duration = 0.0f)
		{
			DebugPainterMono painter = DebugPainterMono.GetPainter();
			DebugCircle newCircle = painter.GetEmptyDebugCircle();
			newCircle.center = center;
			newCircle.radius = radius;
			newCircle.color = color;
			// Any non-zero value, including a negative one, sets an expiry; duration 2 at
			// Time.time 10 gives destroyTime 12.
			if (duration != 0)
				newCircle.destroyTime = Time.time + duration;

			painter.DrawCircle(newCircle);
		}

		public static void DrawSphere(SphereCollider collider, Color color, float duration = 0.0f)
		{
			// Uses the transform position and the raw radius; neither the collider's center offset
			// nor the transform scale is applied.
			DrawSphere(collider.transform.position, collider.radius, color, duration);
		}

		public static void DrawSphere(Vector3 center, float radius, Color color, float duration = 0.0f)
		{
			DebugPainterMono painter = DebugPainterMono.GetPainter();
			DebugCircle newCircle = painter.GetEmptyDebugCircle();
			newCircle.center = center;
			newCircle.radius = radius;
			newCircle.color = color;
			if (duration != 0)
				newCircle.destroyTime = Time.time + duration;

			painter.DrawSphere(newCircle);
		}

		/// <summary>
		/// The four corners come from the rectangle's min and max edges and are joined in a closed
		/// loop.
		/// </summary>
		public static void DrawRect(Rect rectangle, Color color, float duration = 0.0f)
		{
			Vector2 topLeft = new Vector2(rectangle.xMin, rectangle.yMin);
			Vector2 topRight = new Vector2(rectangle.xMax, rectangle.yMin);
			Vector2 bottomLeft = new Vector2(rectangle.xMin, rectangle.yMax);
			Vector2 bottomRight = new Vector2(rectangle.xMax, rectangle.yMax);

			DrawLine(topLeft, topRight, color, duration);
			DrawLine(topRight, bottomRight, color, duration);
			DrawLine(bottomRight, bottomLeft, color, duration);
			DrawLine(bottomLeft, topLeft, color, duration);
		}

		public static void DrawBounds(BoxCollider collider, Color color, float duration = 0.0f, Camera camera = null)
		{
			// Boxes outside the view frustum of the given camera, or of Camera.main when none is
			// passed, are dropped before a record is fetched.
			Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(camera == null ? Camera.main : camera);
			if (GeometryUtility.TestPlanesAABB(frustumPlanes, collider.bounds) == false)
			{
				return;
			}

			DebugPainterMono painter = DebugPainterMono.GetPainter();
			DebugBounds debugBounds = painter.GetEmptyDebugBounds();
			debugBounds.bounds = collider.bounds;
			// The size is replaced with lossyScale, and the full matrix and rotation are stored,
			// so the record carries the transform's scale and orientation rather than only the
			// axis-aligned world bounds.
			debugBounds.bounds.size = collider.transform.lossyScale;
			debugBounds.worldMatrix = collider.transform.localToWorldMatrix;
			debugBounds.rotation = collider.transform.rotation;
			debugBounds.color = color;
			if (duration != 0)
				debugBounds.destroyTime = Time.time + duration;

			painter.DrawBounds(debugBounds);
		}

		public static void DrawBounds(Bounds bounds, Color color, float duration = 0.0f)
		{
			// This overload always culls against Camera.main.
			Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
			if (GeometryUtility.TestPlanesAABB(frustumPlanes, bounds) == false)
			{
				return;
			}

			DebugPainterMono painter = DebugPainterMono.GetPainter();
			// Rotation and worldMatrix are left as the record already holds them.
			DebugBounds debugBounds = painter.GetEmptyDebugBounds();
			debugBounds.bounds = bounds;
			debugBounds.color = color;
			if (duration != 0)
				debugBounds.destroyTime = Time.time + duration;

			painter.DrawBounds(debugBounds);
		}

		/// <summary>
		/// Every outline shape in this class ends up here, one record per segment.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0.0f)
		{
			DebugPainterMono painter = DebugPainterMono.GetPainter();
			DebugLine newLine = painter.GetEmptyDebugLine();
			newLine.start = start;
			newLine.end = end;
			newLine.color = color;
			if (duration != 0)
				newLine.destroyTime = Time.time + duration;

			painter.DrawLine(newLine);
		}
	}
}
