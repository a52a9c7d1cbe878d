/*
 * Tweens a SpriteRenderer's color with iTween and removes itself when the tween completes. The
 * renderer is looked up in Awake.
 */
using UnityEngine;

public class SpriteTweener : MonoBehaviour
{

	SpriteRenderer mRenderer;


	void Awake()
	{
		Initialization();
	}

	public void ColorTo(Color color, float time)
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", mRenderer.color,
		                                       "to",   color, 
		                                       "time", time, 
		                                       "onupdate", "UpdateColor",
		                                       "oncomplete", "Remove"));
	}

	private void UpdateColor(Color color)
	{
		mRenderer.color = color;
	}

	private void Initialization()
	{
		// The null check makes repeated initialization a no-op, so the renderer lookup and iTween
		// setup run only once.
		if (mRenderer == null)
		{
			mRenderer = GetComponent<SpriteRenderer>();
			iTweenExtensions.Init(gameObject);
		}

	}

	private void Remove()
	{
		Destroy(this);
	}

}
