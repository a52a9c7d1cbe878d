// Stand-in for the Facebook SDK (Facebook.Unity): signs in as the test account whose id the host
// or a test sets in TestUserId; with no id set, a login is cancelled. "/me" answers that id.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public static class FB
	{
		/// <summary>
		/// Id of the test account that a login signs in as; null or empty cancels the login.
		/// </summary>
		public static string TestUserId { get; set; }

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();

			if (string.IsNullOrEmpty(TestUserId))
			{
				values["cancelled"] = true;
			}
			else
			{
				IsLoggedIn = true;
				values["user_id"] = TestUserId;
			}

			callback(new Result(values, null));
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();

			if (!IsLoggedIn || !query.StartsWith("/me"))
			{
				callback(new Result(values, "Stand-in answers only /me, when logged in"));
				return;
			}

			values["id"] = TestUserId;
			values["third_party_id"] = TestUserId;
			callback(new Result(values, null));
		}
	}
}
