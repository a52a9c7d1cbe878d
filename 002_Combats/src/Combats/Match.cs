/*
 * Pairs the local user with the remote user they face.
 */
namespace Combats
{
	public class Match
	{
		public User localUser;
		public User remoteUser;
		
		public Match (User localUser, User remoteUser)
		{
			this.localUser = localUser;
			this.remoteUser = remoteUser;
		}
	}
}
