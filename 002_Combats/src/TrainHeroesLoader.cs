/*
 * Fetches the hero training document from the backend path below and builds a TrainHeroes object
 * from it; caching and retries come from the base loader.
 */
using UnityEngine;
using System;
using System.Xml;

public class TrainHeroesLoader : ConfigurationLoader<TrainHeroes>
{
	public static readonly string RELATIVE_URL = "/data/TrainHeroes";

    public TrainHeroesLoader()
        : base()
	{
	}

    protected override TrainHeroes BuildObject(XmlDocument document)
	{
        TrainHeroes newObj = new TrainHeroes(document);
		return newObj;
	}

    protected override void MakeBackendCall(Action<BackendResponse, XmlDocument> callback)
	{
		Singleton<Backend>.Instance.GetConfiguration(RELATIVE_URL, callback);
	}


}
