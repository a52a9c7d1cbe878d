// Stand-in for the Unity engine: the base of renderers. Nothing is drawn; the state is kept.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material mMaterial;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		// The renderer's own material, made on first use.
		public Material material
		{
			get
			{
				if (mMaterial == null)
				{
					mMaterial = new Material();
				}
				return mMaterial;
			}
			set { mMaterial = value; }
		}
	}
}
