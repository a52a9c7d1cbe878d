/*
 * Fetches the sell-fighters document from the backend path below and builds a SellFighters object
 * from it; caching and retries come from the base loader.
 */
using UnityEngine;
using System;
using System.Xml;

public class SellFightersLoader : ConfigurationLoader<SellFighters>
{
	public static readonly string RELATIVE_URL = "/data/sellFighters";

    public SellFightersLoader()
        : base()
	{
	}

    protected override SellFighters BuildObject(XmlDocument document)
	{
        SellFighters newObj = new SellFighters(document);
		return newObj;
	}


    protected override void MakeBackendCall(Action<BackendResponse, XmlDocument> callback)
	{
		Singleton<Backend>.Instance.GetConfiguration(RELATIVE_URL, callback);
	}
}
