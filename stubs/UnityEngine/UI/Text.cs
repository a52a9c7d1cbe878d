// Stand-in for the Unity engine: a UI label that keeps its text, colour and size.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string mText = string.Empty;

		public virtual string text
		{
			get { return mText; }
			set { mText = value ?? string.Empty; }
		}

		public int fontSize { get; set; } = 14;

		// One line of fontSize per line of text (no wrapping is measured).
		public float preferredHeight
		{
			get { return mText.Length == 0 ? 0f : mText.Split('\n').Length * fontSize; }
		}
	}
}
