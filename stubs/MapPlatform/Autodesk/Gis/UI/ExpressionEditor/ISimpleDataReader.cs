// Stand-in for the map platform's expression editor value reader: one value per row.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public interface ISimpleDataReader
    {
        bool ReadNext();

        object ReadValue();

        void Close();
    }
}
