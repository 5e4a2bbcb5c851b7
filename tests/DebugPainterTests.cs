/*
 * Tests that shapes queued through DebugPainter show up as GL lines in the next engine frame and
 * are gone in the frame after. The constructor builds a main camera at z = -10, then plays one
 * long frame so leftover shapes from earlier tests expire. Dispose clears DebugPainter.Camera and
 * destroys that camera. Each test queues shapes, calls Engine.PlayFrame, and then checks
 * GL.renderedLines.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Velverix.Utilities.Tests
{
	public class DebugPainterTests : IDisposable
	{
		readonly Camera m_camera;

		public DebugPainterTests()
		{
			GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
			cameraObject.transform.position = new Vector3(0, 0, -10);
			m_camera = cameraObject.AddComponent<Camera>();
			// Lets every shape an earlier test left behind expire.
			Engine.PlayFrame(100);
		}

		public void Dispose()
		{
			DebugPainter.Camera = null;
			UnityEngine.Object.Destroy(m_camera.gameObject);
		}

		[Fact]
		public void ShapesAppearInTheNextFrameTheDrawCameraRenders()
		{
			DebugPainter.DrawLine(Vector3.zero, Vector3.one, Color.red);
			DebugPainter.DrawRect(new Rect(0, 0, 2, 1), Color.red);
			DebugPainter.DrawOctagon(new Vector2(0, 0), 1, Color.red);
			DebugPainter.DrawCircle(new Vector2(0, 0), 1, Color.red);
			DebugPainter.DrawSphere(Vector3.zero, 1, Color.red);
			DebugPainter.DrawSphere(new GameObject("Ball").AddComponent<SphereCollider>(), Color.red);
			DebugPainter.DrawBounds(new Bounds(Vector3.zero, Vector3.one), Color.green);
			DebugPainter.DrawBounds(new GameObject("Box").AddComponent<BoxCollider>(), Color.green);

			Engine.PlayFrame(0.1f);
			// The count is 1 line, 4 rect edges, 8 octagon edges, 32 circle segments, two spheres
			// at 3 × 32 segments each, and two boxes at 12 edges each, which makes 261 lines.
			Assert.Equal(1 + 4 + 8 + 32 + 2 * 3 * 32 + 2 * 12, GL.renderedLines.Count);
			Assert.Equal(new Vector3(1, 1, 1), GL.renderedLines[0].end);
			Assert.Equal(Color.red, GL.renderedLines[0].color);

			Engine.PlayFrame(0.1f);
			Assert.Empty(GL.renderedLines);
		}

		[Fact]
		public void OctagonAndCirclePointsLieOnTheCircle()
		{
			Vector2 center = new Vector2(1, 2);
			DebugPainter.DrawOctagon(center, 2, Color.red);
			DebugPainter.DrawCircle(center, 2, Color.red);

			Engine.PlayFrame(0.1f);
			foreach (GL.Line line in GL.renderedLines)
			{
				// Each segment end must sit at radius 2 from the centre, checked to 4 decimal
				// places.
				Assert.Equal(2, (line.start - center).magnitude, 4);
				Assert.Equal(2, (line.end - center).magnitude, 4);
			}
		}

		[Fact]
		public void TimedShapeStaysForItsDurationThenGoesBackReset()
		{
			DebugPainter.DrawLine(Vector3.zero, Vector3.one, Color.red, 0.5f);

			Engine.PlayFrame(0.2f);
			Engine.PlayFrame(0.2f);
			// The 0.5 s line is still drawn after 0.4 s of frames.
			Assert.Single(GL.renderedLines);
			Engine.PlayFrame(0.2f);
			// After 0.6 s the line has expired, and the reused empty line's destroyTime is back to
			// -1.
			Assert.Empty(GL.renderedLines);
			Assert.Equal(-1.0f, DebugPainterMono.GetPainter().GetEmptyDebugLine().destroyTime);
		}

		[Fact]
		public void BoundsOutOfViewAreSkippedAndABoxColliderShowsItsTurnedBox()
		{
			// This box lies at z = -20, behind the camera at z = -10, and the next one sits far
			// off to the side, so only the collider's 12 edges are expected.
			DebugPainter.DrawBounds(new Bounds(new Vector3(0, 0, -20), Vector3.one), Color.green);
			DebugPainter.DrawBounds(new Bounds(new Vector3(100, 0, 0), Vector3.one), Color.green);
			BoxCollider box = new GameObject("Box").AddComponent<BoxCollider>();
			box.transform.rotation = Quaternion.Euler(0, 0, 90);
			box.transform.localScale = new Vector3(4, 2, 2);
			DebugPainter.DrawBounds(box, Color.green);

			Engine.PlayFrame(0.1f);
			Assert.Equal(12, GL.renderedLines.Count);
			foreach (Vector3 corner in GL.renderedLines.SelectMany(line => new[] { line.start, line.end }))
			{
				// The unit box is scaled to (4, 2, 2) and turned 90° about z, so x and y swap and
				// every corner lands at |x| = 1, |y| = 2, |z| = 1.
				Assert.Equal(1, Math.Abs(corner.x), 4);
				Assert.Equal(2, Math.Abs(corner.y), 4);
				Assert.Equal(1, Math.Abs(corner.z), 4);
			}
		}

		[Fact]
		public void PainterDrawsForTheSetCameraAndIsRemadeWhenDestroyed()
		{
			Camera other = new GameObject("Other Camera").AddComponent<Camera>();
			DebugPainter.Camera = other;
			DebugPainter.DrawLine(Vector3.zero, Vector3.one, Color.red);
			Engine.PlayFrame(0.1f);
			// Each rendered line records the camera it was drawn for.
			Assert.Same(other, GL.renderedLines.Single().camera);

			DebugPainter.Camera = null;
			DebugPainterMono painter = DebugPainterMono.GetPainter();
			UnityEngine.Object.Destroy(painter.gameObject);
			// Once the painter is destroyed, GetPainter makes a new one and returns that same one
			// on later calls.
			Assert.NotSame(painter, DebugPainterMono.GetPainter());
			Assert.Same(DebugPainterMono.GetPainter(), DebugPainterMono.GetPainter());
			UnityEngine.Object.Destroy(other.gameObject);
		}
	}
}
