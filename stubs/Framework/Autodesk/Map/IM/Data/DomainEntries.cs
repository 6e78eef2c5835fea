// Stand-in for the framework's entries of a domain.
namespace Autodesk.Map.IM.Data
{
    public class DomainEntries : System.Collections.ObjectModel.Collection<DomainEntry>
    {
    }
}
