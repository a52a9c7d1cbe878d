/*
 * The device's language as a two-letter ISO 639-1 code.
 */
using System.Globalization;
using UnityEngine;

public static class LanguageHelper
{
	private static readonly string DEFAULT_LANGUAGE = "en";

	/// <summary>
	/// The code of the culture whose English name is the system language's name, or English when
	/// no culture bears that name.
	/// </summary>
	public static string Get2LetterISOCodeFromSystemLanguage()
	{
		string languageName = Application.systemLanguage.ToString();

		CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
		for (int i = 0; i < cultures.Length; i++)
		{
			if (cultures[i].EnglishName == languageName)
			{
				return cultures[i].TwoLetterISOLanguageName;
			}
		}

		return DEFAULT_LANGUAGE;
	}
}
