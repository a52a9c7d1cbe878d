using System.Xml;

/// <summary>
/// The Constructors configuration document: how many constructors a user may have, and the shields
/// price of the next one by the number the user has (Cost[n] buys the constructor n + 1).
/// </summary>
public class Constructors : ConfigurationData
{
	private static readonly string MAX_CONSTRUCTORS = "maxConstructors";
	private static readonly string COST = "cost";
	private static readonly string CONSTRUCTORS = "constructors";

	private int mMaxConstructors;
	private int[] mCost;

	public Constructors(XmlDocument document)
	{
		LoadValuesFromXML(document);
	}

	public int MaxConstructors { get { return mMaxConstructors; } }
	public int[] Cost { get { return mCost; } }

	#region ConfigurationData implementation

	public void LoadValuesFromXML(XmlDocument document)
	{
		mMaxConstructors = int.Parse(document.GetElementsByTagName(MAX_CONSTRUCTORS).Item(0).InnerText);
		mCost = new int[mMaxConstructors];

		XmlNodeList costNodes = document.GetElementsByTagName(COST);
		foreach (XmlNode costNode in costNodes)
		{
			mCost[int.Parse(costNode.Attributes[CONSTRUCTORS].Value)] = int.Parse(costNode.InnerText);
		}
	}

	#endregion
}
