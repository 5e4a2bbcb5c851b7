/*
 * Checks that DataFiller.Fill turns the plain values from Json.Deserialize into typed fields and
 * properties, and that it skips and logs values it cannot convert. Also checks that ToDictionary
 * output fills an equal object, both directly and after a JSON round trip, and that
 * DoesClassMatchData compares members with keys. The classes above are the fixtures; Matched marks
 * one member with DataFiller.Ignore.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Velverix.Utilities.MiniJSON;
using Xunit;

namespace Velverix.Utilities.Tests
{
	/// <summary>
	/// Light is 0, so it is the value a Shade field keeps when nothing valid is set.
	/// </summary>
	public enum Shade { Light, Dark }

	public class Part
	{
		public string id = "";
		public int count;
	}

	public class Sample
	{
		public int number;
		public float ratio;
		public double precise;
		public bool flag;
		public string text = "";
		public Shade shade;
		public List<int> numbers = new List<int>();
		public List<float> weights = new List<float>();
		public List<string> words = new List<string>();
		public List<Shade> shades = new List<Shade>();
		public List<Part> parts = new List<Part>();
		public Part part = new Part();
		/// <summary>
		/// A property, so these tests cover properties as well as fields.
		/// </summary>
		public int Size { get; set; }
	}

	public class Counted
	{
		public int[] counts;
		public int total;
	}

	public class Matched
	{
		public int a;
		[DataFiller.Ignore]
		public int skipped;
		public int B { get; set; }
	}

	public class DataFillerTests
	{
		/// <summary>
		/// Gives null both for text that is not JSON and, through the cast, for JSON that is not an
		/// object.
		/// </summary>
		static Dictionary<string, object> Parse(string json)
		{
			return Json.Deserialize(json) as Dictionary<string, object>;
		}

		[Fact]
		public void FillSetsEveryKindOfMemberFromJson()
		{
			Sample sample = new Sample();
			// Held so the test can check that Fill puts items into the existing list rather than
			// replacing it.
			List<int> numbers = sample.numbers;
			// The input mixes forms: an enum name in odd case, a list and a sub-object given as
			// strings of JSON text, and a list of parts that holds both an object and such a
			// string.
			DataFiller.Fill(sample, Parse(@"{""number"": 3, ""ratio"": 0.5, ""precise"": 1.25, ""flag"": true, ""text"": ""hi"",
				""shade"": ""dARK"", ""numbers"": [1, 2], ""weights"": [0.5, 2], ""words"": ""[\""w\""]"", ""shades"": [1, ""light""],
				""parts"": [{""id"": ""p"", ""count"": 2}, ""{\""id\"": \""s\""}""], ""part"": ""{\""count\"": 4}"", ""Size"": 7}"));

			Assert.Equal(3, sample.number);
			Assert.Equal(0.5f, sample.ratio);
			Assert.Equal(1.25, sample.precise);
			Assert.True(sample.flag);
			Assert.Equal("hi", sample.text);
			Assert.Equal(Shade.Dark, sample.shade);
			Assert.Same(numbers, sample.numbers);
			Assert.Equal(new[] { 1, 2 }, sample.numbers);
			Assert.Equal(new[] { 0.5f, 2f }, sample.weights);
			Assert.Equal(new[] { "w" }, sample.words);
			// The number 1 maps to Dark by value, and "light" maps to Light by name regardless of
			// case.
			Assert.Equal(new[] { Shade.Dark, Shade.Light }, sample.shades);
			Assert.Equal(new[] { "p", "s" }, sample.parts.ConvertAll(part => part.id));
			Assert.Equal(2, sample.parts[0].count);
			Assert.Equal(4, sample.part.count);
			Assert.Equal(7, sample.Size);
		}

		[Fact]
		public void FillSkipsWhatDoesNotConvertAndLeavesMissingMembers()
		{
			Sample sample = new Sample { number = 9, text = "kept" };
			sample.numbers.Add(5);
			// "nine" cannot become an int, "Grey" is not a Shade, and {} is not a list, so each of
			// those members keeps its old value, while flag is still set in the same call.
			string log = TestLog.Capture(() => DataFiller.Fill(sample, Parse(@"{""number"": ""nine"", ""shade"": ""Grey"", ""numbers"": {}, ""flag"": true}")));

			Assert.Equal(9, sample.number);
			Assert.Equal(Shade.Light, sample.shade);
			Assert.Equal(new[] { 5 }, sample.numbers);
			Assert.True(sample.flag);
			Assert.Equal("kept", sample.text);
			Assert.Contains("Failed to set value of field: Int32", log);
			Assert.Contains("Failed to convert value to enum: shade", log);

			// Arrays are fixed size: a null one is not made and a set one is not cleared.
			Counted counted = new Counted();
			log = TestLog.Capture(() => DataFiller.Fill(counted, Parse(@"{""counts"": [1], ""total"": 1}")));
			Assert.Null(counted.counts);
			Assert.Equal(1, counted.total);
			Assert.Contains("Failed to create list type: System.Int32[]", log);
			counted.counts = new[] { 7 };
			DataFiller.Fill(counted, Parse(@"{""counts"": [1]}"));
			Assert.Equal(new[] { 7 }, counted.counts);
		}

		[Fact]
		public void DeserializeGivesPlainValuesAndNullForText()
		{
			// The date-shaped string stays a string because Json parses with date handling turned
			// off; 1 comes back as a long and 1.5 as a double.
			Dictionary<string, object> data = Parse(@"{""a"": 1, ""b"": 1.5, ""c"": ""2020-01-01T00:00:00"", ""d"": [true, null]}");

			Assert.Equal(1L, data["a"]);
			Assert.Equal(1.5, data["b"]);
			Assert.Equal("2020-01-01T00:00:00", data["c"]);
			Assert.Equal(new List<object> { true, null }, data["d"]);
			Assert.Null(Json.Deserialize("not json"));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void WrittenDataFillsAnEqualObject(bool subClassAndListToJson)
		{
			Sample source = new Sample { number = 3, ratio = 0.1f, precise = 2.5, flag = true, text = "t", shade = Shade.Dark, Size = 8 };
			source.numbers.AddRange(new[] { 4, 5 });
			source.weights.Add(0.25f);
			source.words.Add("w");
			source.shades.Add(Shade.Dark);
			source.parts.Add(new Part { id = "p", count = 1 });
			source.part.count = 6;

			// With the flag set, part and parts are written as JSON text, which Fill parses back
			// as the first test shows; comparing serialized objects checks every public member at
			// once.
			Assert.True(DataFiller.ToDictionary(source, out Dictionary<string, object> data, subClassAndListToJson));
			Assert.Equal("Dark", data["shade"]);
			Assert.IsType(subClassAndListToJson ? typeof(string) : typeof(Dictionary<string, object>), data["part"]);
			Assert.IsType(subClassAndListToJson ? typeof(string) : typeof(List<object>), data["parts"]);

			Sample fromData = new Sample();
			DataFiller.Fill(fromData, data);
			Sample fromJson = new Sample();
			DataFiller.Fill(fromJson, Parse(Json.Serialize(data)));
			Assert.Equal(JsonConvert.SerializeObject(source), JsonConvert.SerializeObject(fromData));
			Assert.Equal(JsonConvert.SerializeObject(source), JsonConvert.SerializeObject(fromJson));
		}

		[Fact]
		public void ToDictionaryLeavesOutNullMembersAndFails()
		{
			// The null member is left out and the call returns false, yet the other members are
			// still written, number as its own int 0.
			Assert.False(DataFiller.ToDictionary(new Sample { text = null }, out Dictionary<string, object> data));
			Assert.False(data.ContainsKey("text"));
			Assert.Equal(0, data["number"]);
		}

		[Fact]
		public void ClassMatchesDataKeyForKeyWithoutChangingIt()
		{
			Dictionary<string, object> data = new Dictionary<string, object> { { "a", 1 }, { "B", 2 } };
			Assert.True(DataFiller.DoesClassMatchData(new Matched(), data));
			// The count is unchanged, so matching does not remove keys from the caller's
			// dictionary.
			Assert.Equal(2, data.Count);
		}

		[Fact]
		public void MissingLeftOverAndIgnoredKeysDoNotMatch()
		{
			bool match = true;
			// Both warnings appear, so the check goes on after the first mismatch.
			string log = TestLog.Capture(() => match = DataFiller.DoesClassMatchData(new Matched(), new Dictionary<string, object> { { "a", 1 }, { "c", 3 } }));
			Assert.False(match);
			Assert.Contains("Warning: Data did not contain: B", log);
			Assert.Contains("Warning: Class did not contain: c", log);

			// A key for an ignored member counts as one the class lacks.
			log = TestLog.Capture(() => match = DataFiller.DoesClassMatchData(new Matched(), new Dictionary<string, object> { { "a", 1 }, { "B", 2 }, { "skipped", 0 } }));
			Assert.False(match);
			Assert.Contains("Warning: Class did not contain: skipped", log);
		}
	}
}
