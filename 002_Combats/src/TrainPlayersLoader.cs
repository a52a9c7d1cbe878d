/*
 * Fetches the player training document from the backend path below and builds a TrainPlayers
 * object from it; caching and retries come from the base loader.
 */
using UnityEngine;
using System;
using System.Xml;

public class TrainPlayersLoader : ConfigurationLoader<TrainPlayers>
{
	public static readonly string RELATIVE_URL = "/data/TrainPlayers";

    public TrainPlayersLoader()
        : base()
	{
	}

    protected override TrainPlayers BuildObject(XmlDocument document)
	{
        TrainPlayers newObj = new TrainPlayers(document);
		return newObj;
	}


    protected override void MakeBackendCall(Action<BackendResponse, XmlDocument> callback)
	{
		Singleton<Backend>.Instance.GetConfiguration(RELATIVE_URL, callback);
	}

}
