/// <summary>
/// Callback receiving a generator controller and the resource amount it has available.
/// </summary>
public delegate void ResourceCollectionEvent(ResourceGeneratorController generatorController, int resourceAvailable);
