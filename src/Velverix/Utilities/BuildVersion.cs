using UnityEngine;

namespace Velverix.Utilities
{
	public class BuildVersion : ScriptableObject
	{
		// - Public static Fields
		public static readonly string AssetName = "BuildVersion";

		// - Public Fields
		public int m_major = 0;
		public int m_minor = 0;
		public int m_build = 0;
		public int m_revision = 0;

		// - Private Methods
		void OnEnable()
		{
			// NotEditable stops the asset's fields from being edited in the Inspector; the setters
			// and methods still change them from code.
			hideFlags = HideFlags.NotEditable;	
		}

		// - Properties
		public int Major					{ get { return m_major; } set { m_major = value; } }
		public int Minor					{ get { return m_minor; } set { m_minor = value; } }
		public int Build					{ get { return m_build; } set { m_build = value; } }
		public int Revision					{ get { return m_revision; } set { m_revision = value; } }

		// - Public Methods
		public string GetVersionNumber()
		{
			return m_major + "." + m_minor + "." + m_build.ToString("00") + "." + m_revision.ToString("000");
		}
		public void IncrementVersionNumber()
		{
			m_revision++;
			if (m_revision >= 999)
			{
				m_revision = 0;
				m_build++;
			}

			if (m_build >= 99)
			{
				m_build = 0;
				m_minor++;
			}

			if (m_minor >= 9)
			{
				m_minor = 0;
				m_major++;
			}
		}
		/// <summary>
		/// Resets to the defaults first, so any missing or non-numeric part keeps its default:
		/// "2.x" gives 2.0.1.1. Parts after the fourth are ignored, and a null string throws at
		/// Split before anything is reset.
		/// </summary>
		public void ParseVersion(string version)
		{
			string[] split = version.Split('.');

			SetDefault();
			// Split always returns at least one element, so this branch always runs; an empty
			// string makes Convert.ToInt32 throw, and the catch keeps the default 0.
			if (split.Length >= 1)
			{
				try { m_major = System.Convert.ToInt32(split[0]); }
				catch { }
			}
			if (split.Length >= 2)
			{

				try { m_minor = System.Convert.ToInt32(split[1]); }
				catch { }
			}
			if (split.Length >= 3)
			{
				try { m_build = System.Convert.ToInt32(split[2]); }
				catch { }
			}
			if (split.Length >= 4)
			{
				try { m_revision = System.Convert.ToInt32(split[3]); }
				catch { }
			}
		}
		public void SetDefault()
		{
			m_major = 0;
			m_minor = 0;
			m_build = 1;
			m_revision = 1;
		}
	}
}
