/*
 * Fetches the rankings document from the backend path below and builds a Rankings object from it;
 * caching and retries come from the base loader.
 */
using UnityEngine;
using System;
using System.Xml;

public class RankingsLoader : ConfigurationLoader<Rankings>
{
	public static readonly string RELATIVE_URL = "/data/Rankings";

    public RankingsLoader()
        :base()
	{
	}

    protected override Rankings BuildObject(XmlDocument document)
	{
        Rankings newObj = new Rankings(document);
		return newObj;
	}


    protected override void MakeBackendCall(Action<BackendResponse, XmlDocument> callback)
	{
        Singleton<Backend>.Instance.GetConfiguration(RELATIVE_URL, callback);
	}
}
