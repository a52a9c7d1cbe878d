namespace FootballImperivm.UI
{
	/// <summary>
	/// The look of a RichButton: positive (accept), neutral or negative (cancel).
	/// </summary>
	public enum ButtonType
	{
		Positive,
		Neutral,
		Negative
	}
}
