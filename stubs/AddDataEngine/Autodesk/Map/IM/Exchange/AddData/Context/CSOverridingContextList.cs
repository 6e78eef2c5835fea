// Stand-in for the add-data engine's list of a source's spatial contexts and their coordinate systems.
namespace Autodesk.Map.IM.Exchange.AddData.Context
{
    public class CSOverridingContextList : System.Collections.ObjectModel.ObservableCollection<CSOverridingContext>
    {
    }
}
