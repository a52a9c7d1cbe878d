// Stand-in for the Unity engine: reads colours written as HTML hex strings.
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		// "#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA"; on failure the colour is left clear.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 0f);
			if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#')
			{
				return false;
			}
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				string wide = string.Empty;
				foreach (char c in hex)
				{
					wide += new string(c, 2);
				}
				hex = wide;
			}
			if (hex.Length == 6)
			{
				hex += "FF";
			}
			uint rgba;
			if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rgba))
			{
				return false;
			}
			color = new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
			return true;
		}
	}
}
