/*
 * A fighter's place in the line-up, as it is sent to the server.
 */
public class LineUp
{
	private Fighter mFighter;
	private int mPosition;
	private bool mIsLinedUp;

	public LineUp(Fighter fighter, int position, bool isLinedUp)
	{
		mFighter = fighter;
		mPosition = position;
		mIsLinedUp = isLinedUp;
	}

	public Fighter Fighter { get { return mFighter; } }

	public int Position { get { return mPosition; } }

	public bool IsLinedUp { get { return mIsLinedUp; } }
}
