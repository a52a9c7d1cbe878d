/*
 * Asks for the configuration documents' versions. The request body is an empty JSON object, and
 * JSONConstructor turns the answer's content into a ConfigurationVersion.
 */
using SimpleJSON;

// ConfigurationVersionBuilder deals with:
//      - Retrieving the version of each configuration document.

public class ConfigurationVersionBuilder : JSONBuilder<ConfigurationVersion>
{
	public static readonly string RELATIVE_URL = "/configuration/version";

	#region JSONBuilder Methods

	public override string RelativeURL
	{
		get { return RELATIVE_URL; }
	}

	public override JSONNode Build()
	{
		return new JSONClass();
	}

	public override ConfigurationVersion HandleContent(JSONNode content)
	{
		return JSONConstructor.ConfigurationVersion(content);
	}

	#endregion
}
