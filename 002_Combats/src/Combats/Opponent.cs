/*
 * Backend reply for a matchmaking request: the opposing user plus the gold and cups on offer.
 * GameManager keeps only OpponentUser as its current opponent.
 */
namespace Combats
{
    public class Opponent
    {
        public User OpponentUser;
        public int GoldLoot;
        public int CupsLoot;

        public Opponent(User opponentUser, int goldLoot, int cupsLoot)
        {
            OpponentUser = opponentUser;
            GoldLoot = goldLoot;
            CupsLoot = cupsLoot;
        }
    }
}
