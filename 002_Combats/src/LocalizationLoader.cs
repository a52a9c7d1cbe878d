/*
 * Fetches the texts document from the backend path below and builds a Localisation from it;
 * caching and retries come from the base loader.
 */
using UnityEngine;
using System;
using System.Xml;

public class LocalizationLoader : ConfigurationLoader<Localisation>
{
	public static readonly string RELATIVE_URL = "/data/Texts";

    public LocalizationLoader()
        : base()
	{
	}

    protected override Localisation BuildObject(XmlDocument document)
	{
        Localisation newObj = new Localisation(document);
		return newObj;
	}

    protected override void MakeBackendCall(Action<BackendResponse, XmlDocument> callback)
	{
		Singleton<Backend>.Instance.GetConfiguration(RELATIVE_URL, callback);
	}
}
