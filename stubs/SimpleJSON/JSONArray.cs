// Small working replacement of the SimpleJSON library: a JSON array.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONArray : JSONNode
	{
		List<JSONNode> mNodes = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			// Writes through an out-of-range read are dropped here; SimpleJSON appends them to the
			// array.
			get { return aIndex >= 0 && aIndex < mNodes.Count ? mNodes[aIndex] : new JSONLazyCreator(this, null); }
			set
			{
				if (aIndex >= 0 && aIndex < mNodes.Count)
				{
					mNodes[aIndex] = value;
				}
				else
				{
					mNodes.Add(value);
				}
			}
		}

		public override int Count
		{
			get { return mNodes.Count; }
		}

		protected override IEnumerable<JSONNode> Children
		{
			get { return mNodes; }
		}

		public void Add(JSONNode aItem)
		{
			mNodes.Add(aItem);
		}

		internal override void WriteTo(StringBuilder aBuilder)
		{
			aBuilder.Append('[');
			for (int i = 0; i < mNodes.Count; i++)
			{
				if (i > 0)
				{
					aBuilder.Append(',');
				}
				mNodes[i].WriteTo(aBuilder);
			}
			aBuilder.Append(']');
		}
	}
}
