/*
 * Checks how BuildVersion parses, formats and increments, how ApplicationEx.BuildVersion reads the
 * BuildVersion asset from the Resources folder beside the test binary, and how Coroutiner runs a
 * routine. The coroutine test moves time forward with Engine.PlayFrame, which steps the routines
 * of each live behaviour once per call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Velverix.Utilities.Tests
{
	public class BuildVersionAndCoroutinerTests
	{
		[Fact]
		public void ParseVersionFormatsTheNumberAndKeepsDefaultsForBadOrMissingParts()
		{
			BuildVersion version = new BuildVersion();
			version.ParseVersion("2.5.7.42");
			Assert.Equal("2.5.07.042", version.GetVersionNumber());

			version.ParseVersion("3.x");
			// A part that does not parse keeps its default; the expected strings also show the
			// build padded to two digits and the revision to three.
			Assert.Equal("3.0.01.001", version.GetVersionNumber());
		}

		[Fact]
		public void IncrementRollsRevisionIntoBuildIntoMinorIntoMajor()
		{
			BuildVersion version = new BuildVersion { Major = 1, Minor = 8, Build = 98, Revision = 997 };
			version.IncrementVersionNumber();
			Assert.Equal("1.8.98.998", version.GetVersionNumber());

			version.IncrementVersionNumber();
			Assert.Equal("2.0.00.000", version.GetVersionNumber());
		}

		[Fact]
		public void ApplicationBuildVersionReadsTheShippedAssetAndRetriesAfterAMiss()
		{
			string asset = Path.Combine(AppContext.BaseDirectory, "Resources", "BuildVersion.json");
			// With the file moved away, the stub's Resources.Load returns null and BuildVersion
			// gives "0"; the call made after the file is back shows that this miss was not kept.
			File.Move(asset, asset + ".away");
			try
			{
				Assert.Equal("0", ApplicationEx.BuildVersion());
			}
			finally
			{
				File.Move(asset + ".away", asset);
			}
			Assert.Equal("1.0.01.001", ApplicationEx.BuildVersion());
		}

		[Fact]
		public void CoroutinerRunsARoutineOneStepAFrameUntilAllAreStopped()
		{
			List<int> steps = new List<int>();
			IEnumerator Count()
			{
				for (int i = 0; ; i++)
				{
					steps.Add(i);
					yield return null;
				}
			}

			// The first step runs inside StartRoutine, so steps already holds 0 before any frame;
			// each frame after that adds one more.
			Assert.NotNull(Coroutiner.StartRoutine(Count()));
			Assert.Equal(new[] { 0 }, steps);
			Engine.PlayFrame(0.1f);
			Engine.PlayFrame(0.1f);
			Assert.Equal(new[] { 0, 1, 2 }, steps);

			// By name, the engine looks on the Coroutiner itself: it has no such routine, and a
			// routine started from an IEnumerator is not stopped by name.
			string log = TestLog.Capture(() => Assert.Null(Coroutiner.StartRoutine("Count", 1)));
			Assert.Contains("Coroutine 'Count' couldn't be started!", log);
			Coroutiner.StopRoutine("Count");
			Engine.PlayFrame(0.1f);
			// The stop by name leaves the routine running, so this frame still adds step 3.
			Assert.Equal(4, steps.Count);

			Coroutiner.StopAllRoutines();
			Engine.PlayFrame(0.1f);
			Assert.Equal(4, steps.Count);
		}
	}
}
