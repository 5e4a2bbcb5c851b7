using System;
using System.IO;
using Xunit;

// The engine stand-in and the console are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velverix.Utilities.Tests
{
	static class TestLog
	{
		/// <summary>
		/// What the action writes to the console, where Debug logs.
		/// </summary>
		public static string Capture(Action action)
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(console);
			}
			return log.ToString();
		}
	}
}
