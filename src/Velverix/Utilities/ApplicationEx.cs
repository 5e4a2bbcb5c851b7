/*
 * Returns the project build version as text. It reads a BuildVersion asset from Resources, keeps
 * it in a static cache, and returns "0" when no such asset can be loaded.
 */
using UnityEngine;

namespace Velverix.Utilities
{
	public static class ApplicationEx
	{
		static BuildVersion s_buildVersion = null;

		public static string BuildVersion()
		{
			if (s_buildVersion == null)
				s_buildVersion = Resources.Load(Utilities.BuildVersion.AssetName, typeof(Utilities.BuildVersion)) as Utilities.BuildVersion;

			// A failed load leaves the cache null, so every later call tries Resources.Load again.
			if (s_buildVersion == null)
				return "0";

			return s_buildVersion.GetVersionNumber();
		}
	}
}
