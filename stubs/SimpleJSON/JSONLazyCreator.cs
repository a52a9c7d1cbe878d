// Small working replacement of the SimpleJSON library: what a missing key reads as. It is empty,
// and setting a value on it adds the key to its parent object.
using System.Text;

namespace SimpleJSON
{
	internal class JSONLazyCreator : JSONNode
	{
		JSONNode mParent;
		string mKey;

		public JSONLazyCreator(JSONNode aParent, string aKey)
		{
			mParent = aParent;
			mKey = aKey;
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set
			{
				JSONClass obj = new JSONClass();
				obj[aKey] = value;
				Attach(obj);
			}
		}

		public override string Value
		{
			get { return string.Empty; }
			set { Attach(new JSONData(value)); }
		}

		protected override void SetNumber(string aText)
		{
			Attach(new JSONData(aText, true));
		}

		void Attach(JSONNode aNode)
		{
			if (mKey != null)
			{
				mParent[mKey] = aNode;
			}
		}

		internal override void WriteTo(StringBuilder aBuilder)
		{
			aBuilder.Append("null");
		}
	}
}
