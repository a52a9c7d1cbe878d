/// <summary>
/// A condition to build a level: for a building requirement, at least Quantity buildings of the
/// type named by DataID at Level or above.
/// </summary>
public class Requirement
{
	public static readonly DataType REQUIREMENT_TYPE_BUILDING = DataType.Building;

	private DataType mType;
	private string mDataID;
	private int mLevel;
	private int mQuantity;

	public Requirement(DataType type, string dataID, int level, int quantity)
	{
		mType = type;
		mDataID = dataID;
		mLevel = level;
		mQuantity = quantity;
	}

	public DataType Type { get { return mType; } }
	public string DataID { get { return mDataID; } }
	public int Level { get { return mLevel; } }
	public int Quantity { get { return mQuantity; } }
}
