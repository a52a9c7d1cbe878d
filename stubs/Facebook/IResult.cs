// Stand-in for the Facebook SDK (Facebook.Unity): the result of a request, as raw JSON text and
// as a dictionary; Error is null unless the request failed.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}
}
