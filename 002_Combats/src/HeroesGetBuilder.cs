/*
 * Builds the request for the heroes quarry. Only the user id is sent, under "uid", and
 * JSONConstructor.HeroDefinitionList turns the whole content into the list of hero definitions.
 */
using System.Collections.Generic;
using SimpleJSON;

// HeroesGetBuilder deals with:
//      - Retrieving the heroes of the heroes quarry.

public class HeroesGetBuilder : JSONBuilder<List<HeroDefinition>>
{
	public static readonly string RELATIVE_URL = "/heroes/get";

	private static readonly string USER_ID = "uid";

	#region Helper

	private string userId;

	public HeroesGetBuilder(string userId)
	{
		this.userId = userId;
	}

	#endregion

	#region JSONBuilder Methods

	public override string RelativeURL
	{
		get { return RELATIVE_URL; }
	}

	public override JSONNode Build()
	{
		JSONNode jsonObject = new JSONClass();

		jsonObject[USER_ID] = userId;

		return jsonObject;
	}

	/// <summary>
	/// The content itself is passed on, not one of its nodes.
	/// </summary>
	public override List<HeroDefinition> HandleContent(JSONNode content)
	{
		return JSONConstructor.HeroDefinitionList(content);
	}

	#endregion
}
