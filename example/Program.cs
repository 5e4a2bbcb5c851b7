// Plays the host's part on the Unity engine stand-in: makes a main camera, uses each utility once
// and prints what came back.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velverix.Utilities.MiniJSON;

namespace Velverix.Utilities.Example
{
	public class Settings
	{
		public string title = "";
		public int level;
		public List<float> speeds = new List<float>();
	}

	public static class Program
	{
		public static void Main()
		{
			// Tagged MainCamera so that Camera.main finds it; while no draw camera is set,
			// DebugPainterMono draws only when Camera.main is the camera rendering.
			GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
			cameraObject.transform.position = new Vector3(0, 0, -10);
			// Adding the component registers it with Engine, and PlayFrame renders each live
			// camera.
			cameraObject.AddComponent<Camera>();

			string json = "{\"title\": \"Velverix\", \"level\": 3, \"speeds\": [1.5, 2]}";
			Dictionary<string, object> data = Json.Deserialize(json) as Dictionary<string, object>;
			Settings settings = new Settings();
			DataFiller.Fill(settings, data);
			DataFiller.ToDictionary(settings, out Dictionary<string, object> written);
			Debug.Log("Filled from " + json + ", written back as " + Json.Serialize(written));
			Debug.Log("Class matches its data: " + DataFiller.DoesClassMatchData(settings, data));

			Debug.Log("Build version: " + ApplicationEx.BuildVersion());

			Coroutiner.StartRoutine(Countdown(3));
			DebugPainter.DrawRect(new Rect(-1, -1, 2, 2), Color.green, 0.25f);
			DebugPainter.DrawBounds(new Bounds(Vector3.zero, Vector3.one), Color.green);
			for (int frame = 1; frame <= 4; frame++)
			{
				DebugPainter.DrawLine(Vector3.zero, new Vector3(frame, 0, 0), Color.red);
				Engine.PlayFrame(0.1f);
				// PlayFrame clears the GL lines before it renders, so the count covers this frame
				// only; Time.time reads 0.1, 0.2, 0.3 and 0.4, because each of the four frames
				// adds 0.1.
				Debug.Log("Frame " + frame + " at " + Time.time.ToString("F1") + "s rendered " + GL.renderedLines.Count + " lines:");
				foreach (GL.Line line in GL.renderedLines)
					Debug.Log("  " + line.start + " -> " + line.end);
			}
		}

		/// <summary>
		/// Each yield of null waits one frame, so a count of 3 logs three times and then logs done
		/// on the fourth resume.
		/// </summary>
		static IEnumerator Countdown(int count)
		{
			for (; count > 0; count--)
			{
				Debug.Log("Routine: " + count + " at " + Time.time.ToString("F1") + "s");
				yield return null;
			}
			Debug.Log("Routine: done");
		}
	}
}
