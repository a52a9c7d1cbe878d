// Small working replacement of the SimpleJSON library: a JSON object.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONClass : JSONNode
	{
		Dictionary<string, JSONNode> mNodes = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				return mNodes.TryGetValue(aKey, out node) ? node : new JSONLazyCreator(this, aKey);
			}
			set { mNodes[aKey] = value ?? new JSONData(null); }
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				int i = 0;
				foreach (JSONNode node in mNodes.Values)
				{
					if (i++ == aIndex)
					{
						return node;
					}
				}
				return new JSONLazyCreator(this, null);
			}
			// Assigning by index does nothing in this stub; SimpleJSON replaces the value at that
			// position.
			set { }
		}

		public override int Count
		{
			get { return mNodes.Count; }
		}

		protected override IEnumerable<JSONNode> Children
		{
			get { return mNodes.Values; }
		}

		internal override void WriteTo(StringBuilder aBuilder)
		{
			aBuilder.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> pair in mNodes)
			{
				if (!first)
				{
					aBuilder.Append(',');
				}
				first = false;
				WriteString(aBuilder, pair.Key);
				aBuilder.Append(':');
				pair.Value.WriteTo(aBuilder);
			}
			aBuilder.Append('}');
		}
	}
}
