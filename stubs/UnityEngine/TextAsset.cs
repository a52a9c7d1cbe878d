// Stand-in for the Unity engine: a text file asset.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset()
		{
			text = string.Empty;
		}

		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}
}
