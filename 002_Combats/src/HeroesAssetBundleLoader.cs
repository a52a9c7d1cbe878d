/*
 * Downloads the heroes asset bundle, whose URL and version come from Configuration, through
 * Unity's cache so an already cached version is reused. It then indexes every Sprite in the bundle
 * by name. Init must be called to start this, and GetSprite returns null until the download
 * finishes, or when the name is null or unknown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HeroesAssetBundleLoader : Singleton<HeroesAssetBundleLoader>
{
	Dictionary<string, Sprite> mBundledSprites;
	public void Init()
	{
		StartCoroutine(DownloadAndCache());
	}
	public Sprite GetSprite(string name)
	{
		Sprite sprite = null;
		if(mBundledSprites != null && name != null && mBundledSprites.ContainsKey(name))
		{

			sprite = mBundledSprites[name];
		}
		return sprite;
	}
	private IEnumerator DownloadAndCache()
	{
		while (!Caching.ready)
		{
			yield return null;
		}
		string url = Singleton<Configuration>.Instance.HeroesBundle.Url;
		int version = Singleton<Configuration>.Instance.HeroesBundle.Version;
		using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			yield return www;
			if(www.error != null)
			{
				// The exception ends the coroutine, so mBundledSprites stays null and GetSprite
				// keeps returning null.
				throw new Exception("WWW download had an error" + www.error);
			}
			AssetBundle bundle = www.assetBundle;
			Sprite[] sprites = bundle.LoadAllAssets<Sprite>();
			mBundledSprites = new Dictionary<string, Sprite>();
			for (int i=0; i < sprites.Length; i++)
			{
				// Two sprites with the same name make Add throw and stop the indexing.
				mBundledSprites.Add(sprites[i].name, sprites[i]);
			}
			// Passing false frees the bundle but keeps the sprites already loaded from it.
			bundle.Unload(false);
		}
	}
}
