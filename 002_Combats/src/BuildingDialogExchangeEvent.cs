/// <summary>
/// Callback taking a building and how many shields to spend on it.
/// </summary>
public delegate void BuildingDialogExchangeEvent(Building building, int shieldsToSpend);
