/// <summary>
/// Callback receiving a ResourceGenerator building.
/// </summary>
public delegate void ResourceGeneratorEvent(ResourceGenerator building);
