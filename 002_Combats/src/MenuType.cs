/// <summary>
/// Menu identifiers from Village through Missions, with Village as the zero default.
/// </summary>
public enum MenuType
{
	Village,
	Construction,
	ShieldsShop,
	Settings,
	Stadium,
	Training,
	Tutorial,
	HeroesQuarry,
	HeroesQuarryScroll,
    HeroFighterExchangeScroll,
    Missions
}
