/// <summary>
/// HUD resource bars. Values differ from Resource (Gold is 0 here and 1 there), so casting between
/// the two enums mismatches.
/// </summary>
public enum ResourceBar
{
	Gold,
	Mana,
	TrainingSlot,
	Shields
}
