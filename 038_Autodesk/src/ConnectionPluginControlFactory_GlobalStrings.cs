/// <summary>
/// Relative path, joined to the installation directory rather than used on its own.
/// </summary>
internal class ConnectionPluginControlFactory_GlobalStrings
{
    // The path to pluginmanager.utl that contains the data connect section
    // relative to the installation directory.
    public static string k_strPluginManagerTrustedPath
        = @"Map\Plugins\DataConnect";
}
