/*
 * Battle reward reported by the backend: gold and cups, plus optional bonus gold, gems, percentage
 * and rank. The two-argument constructor leaves the bonus numbers at 0 and Rank null, which
 * GameManager copies as they are.
 */
using UnityEngine;

namespace Combats
{
public class Loot
{
    public int Gold;
    public int Cups;


    public int BonusGold;
    public int BonusGems;
    public int Percent;
    public string Rank;


    public Loot( int gold, int cups)
    {
        Gold = gold;
        Cups = cups;
    }

    public Loot(int gold,int cups,int bonusGold,int bonusGems,int percent,string rank )
    {
        Gold = gold;
        Cups = cups;
        BonusGold = bonusGold;
        BonusGems = bonusGems;
        Percent = percent;
        Rank = rank;
    }
}
}
