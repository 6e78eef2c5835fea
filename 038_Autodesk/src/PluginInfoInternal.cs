/*
 * Holds a plugin's registration data: a provider name, the plugin Type and two flags, with the
 * shorter constructors setting each omitted flag to false.
 */
using System;

internal class PluginInfoInternal
{
    public String ProviderName;
    public Type PluginType;
    public Boolean HasParamProviderName;
    public Boolean IsExternalPlugin;

    public PluginInfoInternal(String name, Type type,
        Boolean bParamProviderName, Boolean bExternalPlugin)
    {
        ProviderName = name;
        PluginType = type;
        HasParamProviderName = bParamProviderName;
        IsExternalPlugin = bExternalPlugin;
    }

    /// <summary>
    /// Same as the four-argument constructor with bExternalPlugin passed as false.
    /// </summary>
    public PluginInfoInternal(String name, Type type, Boolean bParamProviderName)
    {
        ProviderName = name;
        PluginType = type;
        HasParamProviderName = bParamProviderName;
        IsExternalPlugin = false;
    }

    public PluginInfoInternal(String name, Type type)
    {
        ProviderName = name;
        PluginType = type;
        HasParamProviderName = false;
        IsExternalPlugin = false;
    }
};
