/*
 * Fetches the constructors document from the backend path below and builds a Constructors object
 * from it; caching and retries come from the base loader.
 */
using UnityEngine;
using System;
using System.Xml;

public class ConstructorsLoader : ConfigurationLoader<Constructors>
{
	public static readonly string RELATIVE_URL = "/data/Constructors";

    public ConstructorsLoader()
        : base()
	{
	}

    protected override Constructors BuildObject(XmlDocument document)
	{
        Constructors newObj = new Constructors(document);
		return newObj;
	}


    protected override void MakeBackendCall(Action<BackendResponse, XmlDocument> callback)
	{
		Singleton<Backend>.Instance.GetConfiguration(RELATIVE_URL, callback);
	}
}
