/// <summary>
/// Callback receiving the BuildingType of a new building.
/// </summary>
public delegate void NewBuildingDelegate(BuildingType buildingType);
