using UnityEngine;

/// <summary>
/// Report of the resources collected from a resource generator.
/// </summary>
public struct CollectionReport
{
	public int ResourceStoredInStadium;
	public ResourceGenerator Building;

	/// <summary>
	/// Initializes a new instance of the <see cref="CollectionReport"/> struct.
	/// </summary>
	/// <param name="building">Building.</param>
	/// <param name="resourceStoredInStadium">Resource stored in stadium.</param>
	public CollectionReport(ResourceGenerator building, int resourceStoredInStadium)
	{
		this.ResourceStoredInStadium = resourceStoredInStadium;
		this.Building = building;
	}
}
