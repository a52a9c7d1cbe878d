/*
 * Fills in the two steps the generic loader leaves open: fetching the conversion-values XML
 * through the shared Backend and wrapping the returned document in a ConversionValues.
 */
using UnityEngine;
using System;
using System.Xml;

public class ConversionValuesLoader : ConfigurationLoader<ConversionValues>
{
	public static readonly string RELATIVE_URL = "/data/conversionValues";

    public ConversionValuesLoader()
        : base()
	{
	}

    protected override ConversionValues BuildObject(XmlDocument document)
	{
        ConversionValues newObj = new ConversionValues(document);
		return newObj;
	}

    protected override void MakeBackendCall(Action<BackendResponse, XmlDocument> callback)
	{
		// Hands the base class's callback on unchanged to the backend request.
		Singleton<Backend>.Instance.GetConfiguration(RELATIVE_URL, callback);
	}
}
