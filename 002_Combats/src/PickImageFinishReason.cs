/// <summary>
/// Outcomes of an image pick: selected, canceled, failed or invalid.
/// </summary>
public enum PickImageFinishReason
{
	Selected,
	Canceled,
	Failed,
	Invalid
}
