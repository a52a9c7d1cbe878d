/*
 * The server's version number of each configuration document.
 */
public class ConfigurationVersion
{
	/// <summary>
	/// Each field holds the server's version of one configuration document. Configuration passes
	/// each one to that document's loader.
	/// </summary>
	private int mTrainPlayers;
	private int mTrainHeroes;
	private int mBuildings;
	private int mTexts;
	private int mConversionValues;
	private int mConstructors;
	private int mHeroesBundle;
	private int mSellFighters;
	private int mRankings;

	/// <summary>
	/// All nine arguments are ints and positional. Their order here is train players, train heroes,
	/// buildings, texts, conversion values, constructors, heroes bundle, sell fighters and
	/// rankings, so callers must follow it.
	/// </summary>
	public ConfigurationVersion(int trainPlayers, int trainHeroes, int buildings, int texts, int conversionValues, int constructors, int heroesBundle, int sellFighters, int rankings)
	{
		mTrainPlayers = trainPlayers;
		mTrainHeroes = trainHeroes;
		mBuildings = buildings;
		mTexts = texts;
		mConversionValues = conversionValues;
		mConstructors = constructors;
		mHeroesBundle = heroesBundle;
		mSellFighters = sellFighters;
		mRankings = rankings;
	}

	public int TrainPlayers { get { return mTrainPlayers; } }
	public int TrainHeroes { get { return mTrainHeroes; } }
	public int Buildings { get { return mBuildings; } }
	public int Texts { get { return mTexts; } }
	public int ConversionValues { get { return mConversionValues; } }
	public int Constructors { get { return mConstructors; } }
	public int HeroesBundle { get { return mHeroesBundle; } }
	public int SellFighters { get { return mSellFighters; } }
	public int Rankings { get { return mRankings; } }
}
