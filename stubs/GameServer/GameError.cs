// Plain stand-in of the game's backend: a request it refuses, answered as "res" KO with a code
// and a text.
using System;

namespace GameServer
{
	public class GameError : Exception
	{
		public static readonly int UNKNOWN_USER = 1;
		public static readonly int BAD_REQUEST = 2;
		public static readonly int NOT_ENOUGH = 3;
		public static readonly int NAME_TAKEN = BackendResponse.USERNAME_EXISTS_ERROR;
		public static readonly int NOT_ALLOWED = 5;

		private int mCode;

		public GameError(int code, string text) : base(text)
		{
			mCode = code;
		}

		public int Code { get { return mCode; } }
	}
}
