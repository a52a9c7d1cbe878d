// Plain stand-in of the game's backend: the configuration documents that ship with the game
// (002_Combats/data/*.xml), served as they are under /data/<name> with a version drawn from their
// text, and read with the game's own document classes for the costs and times the server applies.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace GameServer
{
	public class Documents
	{
		// The names that ConfigurationVersion reads and the loaders ask for under /data/
		public static readonly string[] NAMES = { "TrainPlayers", "TrainHeroes", "Buildings", "Texts", "conversionValues",
			"Constructors", "heroesBundle", "sellFighters", "Rankings" };

		private Dictionary<string, string> mTexts = new Dictionary<string, string>();
		private Dictionary<string, int> mVersions = new Dictionary<string, int>();

		private BuildingsConfiguration mBuildings;
		private ConversionValues mConversionValues;
		private Constructors mConstructors;
		private TrainPlayers mTrainPlayers;
		private TrainHeroes mTrainHeroes;
		private SellFighters mSellFighters;
		private XmlDocument mRankings;

		public Documents(string folder)
		{
			foreach (string name in NAMES)
			{
				string text = File.ReadAllText(Path.Combine(folder, name + ".xml"));
				mTexts[name] = text;
				mVersions[name] = Version(text);
			}

			mBuildings = new BuildingsConfiguration(Load("Buildings"));
			mConversionValues = new ConversionValues(Load("conversionValues"));
			mConstructors = new Constructors(Load("Constructors"));
			mTrainPlayers = new TrainPlayers(Load("TrainPlayers"));
			mTrainHeroes = new TrainHeroes(Load("TrainHeroes"));
			mSellFighters = new SellFighters(Load("sellFighters"));
			mRankings = Load("Rankings");
		}

		public BuildingsConfiguration Buildings { get { return mBuildings; } }
		public ConversionValues ConversionValues { get { return mConversionValues; } }
		public Constructors Constructors { get { return mConstructors; } }
		public TrainPlayers TrainPlayers { get { return mTrainPlayers; } }
		public TrainHeroes TrainHeroes { get { return mTrainHeroes; } }
		public SellFighters SellFighters { get { return mSellFighters; } }
		// The leagues: RankingConfiguration keeps no names nor prizes, which /ranking/get answers
		public XmlDocument Rankings { get { return mRankings; } }

		/// <summary>
		/// The text of a document, or null when there is none of that name.
		/// </summary>
		public string GetText(string name)
		{
			string text;
			mTexts.TryGetValue(name, out text);
			return text;
		}

		public int GetVersion(string name)
		{
			return mVersions[name];
		}

		private XmlDocument Load(string name)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(mTexts[name]);
			return document;
		}

		// A positive number that changes when the text does (FNV-1a of its bytes)
		private static int Version(string text)
		{
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(text))
			{
				hash = (hash ^ b) * 16777619;
			}
			return (int)(hash & 0x7fffffff);
		}
	}
}
