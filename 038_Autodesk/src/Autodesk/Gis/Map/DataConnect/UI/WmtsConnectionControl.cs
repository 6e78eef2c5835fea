/*
 * A WMS connection control variant whose server MRU list lives under its own registry key.
 */
namespace Autodesk.Gis.Map.DataConnect.UI;

public class WmtsConnectionControl : WMSConnectionControl
{
    /// <summary>
    /// Hides the base field; base code reaches it only through the override below.
    /// </summary>
    protected new static string k_strRegKeyServerMRU = "\\Applications\\AcMapDataConnectUI\\Providers\\WMTS\\Server";

    protected override string GetRegKeyServerMRU()
    {
        return k_strRegKeyServerMRU;
    }

    public WmtsConnectionControl()
    {
    }
}
