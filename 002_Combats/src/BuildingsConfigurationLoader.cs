/*
 * Fetches the buildings configuration document from the backend path below and builds a
 * BuildingsConfiguration from it; the base loader decides whether that request is made or a cached
 * copy on disk is used.
 */
using UnityEngine;
using System;
using System.Xml;

public class BuildingsConfigurationLoader : ConfigurationLoader<BuildingsConfiguration>
{
	public static readonly string RELATIVE_URL = "/data/Buildings";

    public BuildingsConfigurationLoader()
        : base()
	{
	}

    protected override BuildingsConfiguration BuildObject(XmlDocument document)
	{
        BuildingsConfiguration newObj = new BuildingsConfiguration(document);
		return newObj;
	}

    protected override void MakeBackendCall(Action<BackendResponse, XmlDocument> callback)
	{
		Singleton<Backend>.Instance.GetConfiguration(RELATIVE_URL, callback);
	}
}
