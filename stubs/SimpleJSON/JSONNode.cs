// Small working replacement of the SimpleJSON library: a JSON tree with string and int
// indexers, where a key that is not there reads as an empty node. Parsing is handed on to
// System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode : IEnumerable
	{
		#region Tree

		public virtual JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { }
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this, null); }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		protected virtual IEnumerable<JSONNode> Children
		{
			get { yield break; }
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerating an object gives only its values in this stub; SimpleJSON's objects give
			// key-value pairs.
			return Children.GetEnumerator();
		}

		#endregion

		#region Values

		public virtual string Value
		{
			get { return string.Empty; }
			set { }
		}

		public int AsInt
		{
			get
			{
				int result;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
				{
					return result;
				}
				double number;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (int)number : 0;
			}
			set { SetNumber(value.ToString(CultureInfo.InvariantCulture)); }
		}

		public float AsFloat
		{
			get
			{
				float result;
				return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
			}
			set { SetNumber(value.ToString(CultureInfo.InvariantCulture)); }
		}

		public bool AsBool
		{
			get
			{
				bool result;
				return bool.TryParse(Value, out result) ? result : !string.IsNullOrEmpty(Value);
			}
			set { SetNumber(value ? "true" : "false"); }
		}

		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		protected virtual void SetNumber(string aText)
		{
			Value = aText;
		}

		#endregion

		#region Conversions

		public static implicit operator JSONNode(string aValue)
		{
			return new JSONData(aValue);
		}

		public static implicit operator string(JSONNode aNode)
		{
			return aNode == null ? null : aNode.Value;
		}

		// As in the library, a missing key compares equal to null.
		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator;
			bool bNull = ReferenceEquals(b, null) || b is JSONLazyCreator;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			WriteTo(builder);
			return builder.ToString();
		}

		internal virtual void WriteTo(StringBuilder aBuilder)
		{
			aBuilder.Append("null");
		}

		internal static void WriteString(StringBuilder aBuilder, string aText)
		{
			aBuilder.Append(JsonSerializer.Serialize(aText ?? string.Empty));
		}

		#endregion

		#region Parsing

		public static JSONNode Parse(string aJSON)
		{
			// Parsing is strict here: text that System.Text.Json rejects throws JsonException,
			// while SimpleJSON's own parser accepts looser text such as unquoted tokens.
			using (JsonDocument document = JsonDocument.Parse(aJSON))
			{
				return FromElement(document.RootElement);
			}
		}

		static JSONNode FromElement(JsonElement aElement)
		{
			switch (aElement.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach (JsonProperty property in aElement.EnumerateObject())
					{
						obj[property.Name] = FromElement(property.Value);
					}
					return obj;
				case JsonValueKind.Array:
					JSONArray array = new JSONArray();
					foreach (JsonElement item in aElement.EnumerateArray())
					{
						array.Add(FromElement(item));
					}
					return array;
				case JsonValueKind.String:
					return new JSONData(aElement.GetString());
				case JsonValueKind.Null:
				case JsonValueKind.Undefined:
					return new JSONData(null);
				default:
					return new JSONData(aElement.GetRawText(), true);
			}
		}

		#endregion
	}
}
