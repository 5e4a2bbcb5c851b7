/*
 * Lets code that is not a MonoBehaviour start and stop coroutines. All calls go through one shared
 * component, which is created on a new GameObject the first time any method needs it. Every
 * routine runs on that single object, so StopAllRoutines halts all of them at once.
 */
using UnityEngine;
using System.Collections;

namespace Velverix.Utilities
{
	public class Coroutiner : MonoBehaviour
	{
		private static Coroutiner	s_instance = null;
		private static Coroutiner Instance
		{
			get
			{
				// Unity's == null is also true for a destroyed component, so a destroyed instance
				// is replaced by a fresh one on the next call.
				if (s_instance == null)
					s_instance = new GameObject("Coroutiner").AddComponent<Coroutiner>();

				return s_instance;
			}
		}

		// - Public Methods
		public static Coroutine StartRoutine(string methodName)
		{
			return Instance.StartCoroutine(methodName);
		}
		public static Coroutine StartRoutine(string methodName, object value)
		{
			return Instance.StartCoroutine(methodName, value);
		}
		public static Coroutine StartRoutine(IEnumerator routine)
		{
			return Instance.StartCoroutine(routine);
		}
		/// <summary>
		/// Only stops routines started by method name; a routine started from an IEnumerator is not
		/// matched by name here.
		/// </summary>
		public static void StopRoutine(string methodName)
		{
			Instance.StopCoroutine(methodName);
		}
		public static void StopAllRoutines()
		{
			Instance.StopAllCoroutines();
		}
	}
}
