// Plain stand-in of the game's backend: reads the fields of a request's JSON body, whether the
// client sent them as strings, numbers or booleans; a missing field reads as empty, 0 or false.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class JsonFields
	{
		public static string Str(JsonObject node, string key)
		{
			string result = string.Empty;
			JsonNode field = node[key];
			if (field is JsonValue value)
			{
				if (!value.TryGetValue(out result))
				{
					result = value.ToJsonString();
				}
			}
			return result;
		}

		public static int Int(JsonObject node, string key)
		{
			int result;
			int.TryParse(Str(node, key), out result);
			return result;
		}

		public static bool Bool(JsonObject node, string key)
		{
			return Str(node, key) == "true";
		}
	}
}
