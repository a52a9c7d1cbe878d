/// <summary>
/// Callback taking a fighter and how many shields to spend on it.
/// </summary>
public delegate void FighterDialogExchangeEvent(Fighter fighter, int shieldsToSpend);
