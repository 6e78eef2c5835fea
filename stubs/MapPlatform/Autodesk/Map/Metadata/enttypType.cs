// Stand-in for the map platform's FGDC metadata class enttypType: entity type: label and definition.
namespace Autodesk.Map.Metadata
{
    public class enttypType
    {
        public string enttypl;
        public string enttypd;
    }
}
