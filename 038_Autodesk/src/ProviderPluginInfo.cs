/*
 * Records how one provider maps to its plugin type. The record holds the provider name, the Type
 * to create, whether that type takes the provider name as a constructor argument, and whether the
 * plugin is external. The shorter constructors default both flags to false.
 */
using System;

internal class ProviderPluginInfo
{
    public string ProviderName;
    public Type PluginType;
    public bool HasParamProviderName;
    public bool IsExternalPlugin;

    public ProviderPluginInfo(string name, Type type, bool bParamProviderName, bool bExternalPlugin)
    {
        this.ProviderName = name;
        this.PluginType = type;
        this.HasParamProviderName = bParamProviderName;
        this.IsExternalPlugin = bExternalPlugin;
    }

    /// <summary>
    /// IsExternalPlugin defaults to false here.
    /// </summary>
    public ProviderPluginInfo(string name, Type type, bool bParamProviderName)
    {
        this.ProviderName = name;
        this.PluginType = type;
        this.HasParamProviderName = bParamProviderName;
        this.IsExternalPlugin = false;
    }

    /// <summary>
    /// Both flags default to false, so the plugin type is treated as taking no provider-name
    /// argument.
    /// </summary>
    public ProviderPluginInfo(string name, Type type)
    {
        this.ProviderName = name;
        this.PluginType = type;
        this.HasParamProviderName = false;
        this.IsExternalPlugin = false;
    }
}
