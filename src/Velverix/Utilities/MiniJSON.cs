using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Velverix.Utilities.MiniJSON
{
	/// <summary>
	/// Reads JSON text into plain values and writes them back, through Newtonsoft.Json: an object
	/// is a Dictionary&lt;string, object&gt;, an array a List&lt;object&gt;, a whole number a long,
	/// any other number a double, and strings, bools and null stay as they are.
	/// </summary>
	public static class Json
	{
		private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

		// - Public Methods
		/// <summary>
		/// Returns null for text that is not JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			try
			{
				return ToPlain(JsonConvert.DeserializeObject<JToken>(json, s_settings));
			}
			catch (JsonException)
			{
				return null;
			}
		}
		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		// - Private Methods
		private static object ToPlain(JToken token)
		{
			if (token is JObject jsonObject)
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach (JProperty property in jsonObject.Properties())
					dictionary[property.Name] = ToPlain(property.Value);

				return dictionary;
			}

			if (token is JArray jsonArray)
			{
				List<object> list = new List<object>();
				foreach (JToken item in jsonArray)
					list.Add(ToPlain(item));

				return list;
			}

			return (token as JValue)?.Value;
		}
	}
}
