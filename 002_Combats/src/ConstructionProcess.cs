/*
 * The construction or upgrade of a building. When it ends on time the building gains its level
 * and stops being built, as a speed-up does.
 */
public class ConstructionProcess : Process<Building>
{
	public Building Building { get { return mObj; } }

	protected override void Finish()
	{
		mObj.Level++;
		mObj.SetConstructing(false, mObj.InitialConstructionTime, mObj.FinalConstructionTime);
	}
}
