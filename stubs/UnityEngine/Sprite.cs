// Stand-in for the Unity engine: a sprite, a rectangle of a texture.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			return sprite;
		}
	}
}
