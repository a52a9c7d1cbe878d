// Stand-in for the Facebook SDK (Facebook.Unity): the one result type that the stand-in answers
// with, for logins and Graph API requests alike.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
	internal class Result : ILoginResult, IGraphResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }

		public Result(Dictionary<string, object> values, string error)
		{
			Error = error;
			ResultDictionary = values;
			RawResult = JsonSerializer.Serialize(values);
		}
	}
}
