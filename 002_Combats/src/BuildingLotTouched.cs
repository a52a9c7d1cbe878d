/// <summary>
/// Callback receiving the BuildingController of the building lot that was touched.
/// </summary>
public delegate void BuildingLotTouched(BuildingController buildingLot);
