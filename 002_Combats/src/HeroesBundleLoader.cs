/*
 * Fetches the hero bundle document from the backend path below and builds a HeroesBundle from it;
 * caching and retries come from the base loader.
 */
using UnityEngine;
using System;
using System.Xml;

public class HeroesBundleLoader : ConfigurationLoader<HeroesBundle>
{
	public static readonly string RELATIVE_URL = "/data/heroesBundle";

    public HeroesBundleLoader()
        : base()
	{
	}

    protected override HeroesBundle BuildObject(XmlDocument document)
    {
        HeroesBundle newObj = new HeroesBundle(document);
        return newObj;
    }

    protected override void MakeBackendCall(Action<BackendResponse, XmlDocument> callback)
    {
		Singleton<Backend>.Instance.GetConfiguration(RELATIVE_URL, callback);
    }
}
