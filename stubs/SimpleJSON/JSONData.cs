// Small working replacement of the SimpleJSON library: a string, number, bool or null value.
using System.Text;

namespace SimpleJSON
{
	public class JSONData : JSONNode
	{
		string mValue;
		bool mIsLiteral;

		public JSONData(string aValue) : this(aValue, false)
		{
		}

		internal JSONData(string aValue, bool aIsLiteral)
		{
			mValue = aValue;
			mIsLiteral = aIsLiteral;
		}

		public override string Value
		{
			get { return mValue ?? string.Empty; }
			set
			{
				mValue = value;
				mIsLiteral = false;
			}
		}

		protected override void SetNumber(string aText)
		{
			mValue = aText;
			mIsLiteral = true;
		}

		/// <summary>
		/// Writes numbers unquoted and null as null; SimpleJSON's JSONData quotes every value.
		/// </summary>
		internal override void WriteTo(StringBuilder aBuilder)
		{
			if (mValue == null)
			{
				aBuilder.Append("null");
			}
			else if (mIsLiteral)
			{
				aBuilder.Append(mValue);
			}
			else
			{
				WriteString(aBuilder, mValue);
			}
		}
	}
}
