/*
 * Builds a row of health cubes centred on this transform and toggles their fill to show current
 * health. Init must run first: it respawns the cubes, caches their renderers, and on its first
 * call also caches the prefab renderers whose colour and sorting order are the baselines.
 * UpdateFadeSprites, RestoreOriginalSpriteColors and UpdateOrderInLayer all work from those cached
 * arrays.
 */
using UnityEngine;
using EasyPooling;

namespace Combats
{
	public class CombatsHealthBar : MonoBehaviour
	{
		public float CubeWidth;
		public CombatsHealthCube HealthCubePrefab;
		/// <summary>
		/// Cubes currently shown; Init recycles whatever is here before spawning a new set.
		/// </summary>
		public CombatsHealthCube[] HealthCubes;

		SpriteRenderer mOriginalCubeRenderer;
		SpriteRenderer mOriginalFillRenderer;

		SpriteRenderer[] mCubeRenderers;
		SpriteRenderer[] mFillRenderers;

		bool mOriginalValuesSet = false;

		public void Init(int maxHealth, int currentHealth)
		{
			for (int i = 0; i < HealthCubes.Length; i++)
			{
				HealthCubes[i].Recycle();
			}


			// Integer division centres the row: maxHealth 4 and width 1 give -2, plus 0.5 for even
			// counts, so cubes sit at -1.5, -0.5, 0.5, 1.5; maxHealth 3 gives -1, 0, 1.
			var firstPosition = -CubeWidth * (maxHealth/2);

			if (maxHealth%2 == 0)
				firstPosition +=	CubeWidth /2;

			HealthCubes = new CombatsHealthCube[maxHealth];
			for (int i = 0; i < maxHealth; i++)
			{
				HealthCubes[i] = HealthCubePrefab.Spawn(transform, new Vector3(firstPosition, 0f, 0f));

				firstPosition += CubeWidth;
			}

			// Runs before the renderer arrays are rebuilt; SetHealth only needs HealthCubes.
			SetHealth(currentHealth);

			mCubeRenderers = new SpriteRenderer[maxHealth];
			mFillRenderers = new SpriteRenderer[maxHealth];

			for (int i = 0; i < HealthCubes.Length; i++)
			{
				mCubeRenderers[i] = HealthCubes[i].GetComponent<SpriteRenderer>();
				mFillRenderers[i] = HealthCubes[i].FillImage.GetComponent<SpriteRenderer>();
			}

			// Baselines come from the prefab, not the spawned cubes, so faded or reordered
			// instances never become the reference.
			if (!mOriginalValuesSet)
			{
				mOriginalCubeRenderer = HealthCubePrefab.GetComponent<SpriteRenderer>();
				mOriginalFillRenderer = HealthCubePrefab.FillImage.GetComponent<SpriteRenderer>();
				mOriginalValuesSet = true;
			}
		}

		public void SetHealth(int value)
		{
			for (int i = 0; i < HealthCubes.Length; i++)
			{
				// Cube i is filled when i < value, so fill grows from the left; values at or above
				// the cube count fill all cubes and zero or less fills none.
				HealthCubes[i].SetFill(i < value);
			}
		}

		public void UpdateFadeSprites(float alpha)
		{
			SpriteRenderer sprRnd;

			for (int i = 0; i < mCubeRenderers.Length; i++)
			{
				sprRnd = mCubeRenderers[i];
				// Keeps each cube's RGB and sets alpha to the prefab's alpha times the factor, so
				// alpha 0.5 on a prefab alpha of 0.8 gives 0.4.
				sprRnd.color = new Color(sprRnd.color.r, sprRnd.color.g, sprRnd.color.b, mOriginalCubeRenderer.color.a * alpha);
			}

			for (int i = 0; i < mFillRenderers.Length; i++)
			{
				sprRnd = mFillRenderers[i];
				sprRnd.color = new Color(sprRnd.color.r, sprRnd.color.g, sprRnd.color.b, mOriginalFillRenderer.color.a * alpha);
			}
		}

		public void RestoreOriginalSpriteColors()
		{
			for (int i = 0; i < mCubeRenderers.Length; i++)
			{
				mCubeRenderers[i].color = mOriginalCubeRenderer.color;
			}

			for (int i = 0; i < mFillRenderers.Length; i++)
			{
				mFillRenderers[i].color = mOriginalFillRenderer.color;
			}
		}

		public void UpdateOrderInLayer(int order)
		{
			// Guards a call made before Init, when the arrays are still null.
			if (mCubeRenderers != null && mFillRenderers != null)
			{
				for (int i = 0; i < mCubeRenderers.Length; i++)
				{
					// The offset is added to the prefab's sorting order, so repeated calls do not
					// accumulate.
					mCubeRenderers[i].sortingOrder = mOriginalCubeRenderer.sortingOrder + order;
				}

				for (int i = 0; i < mFillRenderers.Length; i++)
				{
					mFillRenderers[i].sortingOrder = mOriginalFillRenderer.sortingOrder + order;
				}
			}
		}
	}
}
