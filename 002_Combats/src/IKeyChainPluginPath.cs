/*
 * Empty ScriptableObject type that holds no data and has only a public parameterless constructor.
 */
using UnityEngine;

public class IKeyChainPluginPath : ScriptableObject
{
	public IKeyChainPluginPath()
	{

	}
}
