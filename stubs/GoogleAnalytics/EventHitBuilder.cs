// Stand-in for Google Analytics for Unity: an event hit; it reads itself out for the log.
public class EventHitBuilder
{
	private string mCategory;
	private string mAction;
	private string mLabel;
	private long mValue;

	public EventHitBuilder SetEventCategory(string category)
	{
		mCategory = category;
		return this;
	}

	public EventHitBuilder SetEventAction(string action)
	{
		mAction = action;
		return this;
	}

	public EventHitBuilder SetEventLabel(string label)
	{
		mLabel = label;
		return this;
	}

	public EventHitBuilder SetEventValue(long value)
	{
		mValue = value;
		return this;
	}

	public override string ToString()
	{
		return "event: category=" + mCategory + " action=" + mAction + " label=" + mLabel + " value=" + mValue;
	}
}
