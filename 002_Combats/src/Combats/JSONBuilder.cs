/*
 * Base of every request to the game server: a builder gives its relative URL and the JSON body,
 * and GenerateWWW posts that body to the server's base URL plus the relative URL.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SimpleJSON;

namespace Combats
{
	public abstract class JSONBuilder
	{
		private static readonly string CONTENT_TYPE = "Content-Type";
		private static readonly string JSON_CONTENT_TYPE = "application/json";

		/// <summary>
		/// The game server's base URL, set by the host before the first request.
		/// </summary>
		public static string BaseURL;

		public abstract string RelativeURL { get; }

		public abstract JSONNode Build();

		public WWW GenerateWWW()
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers[CONTENT_TYPE] = JSON_CONTENT_TYPE;

			byte[] body = Encoding.UTF8.GetBytes(Build().ToString());

			return new WWW(BaseURL + RelativeURL, body, headers);
		}
	}
}
