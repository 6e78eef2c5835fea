using System;

public class PluginInfo
{
	public string PluginName;
	public Type PluginType;
	public bool HasParamProviderName;

	/// <summary>
	/// Stores the three arguments unchanged, with no null checks on name or type.
	/// </summary>
	public PluginInfo(string name, Type type, bool bParamProviderName)
	{
		PluginName = name;
		PluginType = type;
		HasParamProviderName = bParamProviderName;
	}

	/// <summary>
	/// Same as the three-argument form, except HasParamProviderName is always false.
	/// </summary>
	public PluginInfo(string name, Type type)
	{
		PluginName = name;
		PluginType = type;
		HasParamProviderName = false;
	}
}
