namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    public class ProgressDisplayContext
    {
    }
}
