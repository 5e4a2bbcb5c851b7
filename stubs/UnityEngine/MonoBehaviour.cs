// Stand-in for the Unity engine: behaviours and their coroutines, stepped by Engine.PlayFrame.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal readonly string m_methodName;
		internal readonly IEnumerator m_routine;

		internal Coroutine(string methodName, IEnumerator routine)
		{
			m_methodName = methodName;
			m_routine = routine;
		}
	}

	public class MonoBehaviour : Component
	{
		private readonly List<Coroutine> m_coroutines = new List<Coroutine>();

		// - Public Methods
		/// <summary>
		/// Runs the routine at once up to its first yield; every yield then waits one frame.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Run(null, routine);
		}
		/// <summary>
		/// Starts the IEnumerator method of that name on this behaviour, with value as its argument
		/// when it takes one.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null || method.ReturnType != typeof(IEnumerator))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}

			object[] arguments = method.GetParameters().Length == 0 ? null : new object[] { value };
			return Run(methodName, (IEnumerator)method.Invoke(this, arguments));
		}
		/// <summary>
		/// Stops the routines started under that method name.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			m_coroutines.RemoveAll(coroutine => coroutine.m_methodName == methodName);
		}
		public void StopAllCoroutines()
		{
			m_coroutines.Clear();
		}

		// - Internal Methods
		internal void StepCoroutines()
		{
			foreach (Coroutine coroutine in m_coroutines.ToArray())
			{
				if (m_coroutines.Contains(coroutine) && coroutine.m_routine.MoveNext() == false)
					m_coroutines.Remove(coroutine);
			}
		}

		// - Private Methods
		private Coroutine Run(string methodName, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(methodName, routine);
			if (routine.MoveNext())
				m_coroutines.Add(coroutine);

			return coroutine;
		}
	}
}
