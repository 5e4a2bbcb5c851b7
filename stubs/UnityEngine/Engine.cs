// Stand-in for the Unity engine: the host's frame loop, Time, Debug and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	/// <summary>
	/// The host's part, which the engine does itself in a Unity player.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<Component> s_components = new List<Component>();

		// - Public Methods
		/// <summary>
		/// Plays one frame: advances Time.time, sends Update, steps the coroutines, then renders
		/// each camera by sending OnRenderObject with that camera as Camera.current.
		/// </summary>
		public static void PlayFrame(float deltaTime)
		{
			Time.time += deltaTime;
			GL.s_lines.Clear();

			foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
				SendMessage(behaviour, "Update");

			foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
				behaviour.StepCoroutines();

			foreach (Camera camera in Live<Camera>())
			{
				Camera.current = camera;
				foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
					SendMessage(behaviour, "OnRenderObject");
			}
			Camera.current = null;
		}

		// - Internal Methods
		internal static List<T> Live<T>()
		{
			return s_components.OfType<T>().ToList();
		}
		internal static void SendMessage(object target, string message)
		{
			MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null)
				method.Invoke(target, null);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}
		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Resources
	{
		private static readonly Regex s_field = new Regex("\"(\\w+)\"\\s*:\\s*\"?([^\",}\\s]*)");

		/// <summary>
		/// Reads Resources/path.json beside the running program, a flat JSON object, into a new
		/// instance of systemTypeInstance by public field name; null when there is no such file.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (File.Exists(file) == false)
				return null;

			object asset = Activator.CreateInstance(systemTypeInstance);
			foreach (Match match in s_field.Matches(File.ReadAllText(file)))
			{
				FieldInfo field = systemTypeInstance.GetField(match.Groups[1].Value);
				if (field != null)
					field.SetValue(asset, Convert.ChangeType(match.Groups[2].Value, field.FieldType, CultureInfo.InvariantCulture));
			}
			Engine.SendMessage(asset, "OnEnable");
			return asset as Object;
		}
	}
}
