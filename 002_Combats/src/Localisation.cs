/*
 * Stores translated texts by language and id. They are loaded from XML, where each text element
 * has an id and one child per language, and they can be extended from colon-separated lines.
 * GetText reads the current user's language from the cache singleton, formats the matching text
 * with the given arguments, and returns the id itself when no text is found. One StringBuilder is
 * reused across calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
public class Localisation : ConfigurationData
{
    #region CONSTANTS
	public static readonly string ACCEPT = "000.text.accept";
	public static readonly string CANCEL = "000.text.cancel";

	public static readonly string TITLE_025 = "025.text.title";
	public static readonly string BODY_025 = "025.text.content";

	public static readonly string TITLE_901 = "901.text.title";
	public static readonly string BODY_901 = "901.text.content";

	public static readonly string TITLE_903 = "903.text.title";
	public static readonly string BODY_903 = "903.text.content";

	public static readonly string UNABLE_TO_CONNECT = "000.text.unable.to.connect";
    #endregion
    private static readonly string TEXT_TAG = "text";
    private static readonly string ID_ATTRIBUTE_TAG = "id";

    private static readonly char[] STRING_SEPARATOR = { ':' };

    private Dictionary<string, Dictionary<string, string>> mTexts;
    private StringBuilder mBuilder;
    public Localisation(XmlDocument document)
	{
		LoadValuesFromXML(document);
        mBuilder = new StringBuilder();
	}
		
	public List<string> GetAvailableLanguages()
	{
		List<string> ret = new List<string>();
		ret.AddRange(mTexts.Keys);

		return ret;
	}
		
	public string GetText(string id)
	{
		// Passes a single empty-string argument, so a text containing {0} formats it as empty
		// instead of throwing.
		return GetText(id, new object[]{string.Empty});
	}
		
	public string GetText(string id, params object[] list)
	{
		string userLanguage = Singleton<Cache>.Instance.User.Language;
        // Resets the shared builder so earlier results do not leak into this one.
        mBuilder.Length = 0;
		if (mTexts.ContainsKey(userLanguage) && mTexts[userLanguage].ContainsKey(id))
		{
			// AppendFormat throws FormatException if the text references more arguments than were
			// supplied or contains unescaped braces.
			mBuilder.AppendFormat(mTexts[userLanguage][id], list);
		}
		else
		{
            mBuilder.Append(id);
		}

        return mBuilder.ToString();
	}
		
	public void LoadLanguageValuesFromString(string document, string language)
	{
		using (TextReader reader = new StringReader(document))
		{
			if (!mTexts.ContainsKey(language))
			{
				Dictionary<string, string> strings = new Dictionary<string, string>();
				mTexts.Add(language, strings);
			}
				
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				// Splitting into at most two parts keeps later colons in the value: "a:b:c" gives
				// id "a" and text "b:c". Lines without a colon are skipped, and ids already
				// present from XML or earlier lines keep their first text.
				string[] values = line.Split(STRING_SEPARATOR, 2);
				if (values.Length == 2 && !mTexts[language].ContainsKey(values[0]))
				{
					mTexts[language].Add(values[0], values[1]);
				}
			}
		}
	}
	#region CONFIGURATIONDATA IMPLEMENTATION
	public void LoadValuesFromXML(XmlDocument document)
	{
        mTexts = new Dictionary<string, Dictionary<string, string>>();
		XmlNodeList entryNodes = document.GetElementsByTagName(TEXT_TAG);

		foreach(XmlNode entryNode in entryNodes)
		{
            string id = entryNode.Attributes[ID_ATTRIBUTE_TAG].Value;
            foreach (XmlNode childNode in entryNode)
			{
                // Each child's local name is used as the language key; for a given language and
                // id, the first text wins.
                var language = childNode.LocalName;
                if (!mTexts.ContainsKey(language))
				{
                    mTexts.Add(language, new Dictionary<string, string>());
				}
                if (!mTexts[language].ContainsKey(id))
				{
					mTexts[language].Add(id, childNode.InnerText);
				}
			}
		}
	}
	#endregion
}
