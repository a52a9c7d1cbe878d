/*
 * Contract for configuration objects that fill their values from an XmlDocument, such as one
 * returned by GetConfiguration.
 */
using System.Xml;

public interface ConfigurationData
{
	void LoadValuesFromXML(XmlDocument document);
}
