/*
 * Request of a configuration document: a GET of the server's base URL plus the document's
 * relative URL, whose text is read as XML.
 */
using System.Xml;
using UnityEngine;

public class XMLHandler
{
	private string mRelativeURL;

	public XMLHandler(string relativeURL)
	{
		mRelativeURL = relativeURL;
	}

	public WWW GenerateWWW()
	{
		return new WWW(Combats.JSONBuilder.BaseURL + mRelativeURL);
	}

	public XmlDocument HandleContent(string text)
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(text);

		return document;
	}
}
