// Stand-in for the CAD host's transaction manager of a drawing.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class TransactionManager
    {
        public Transaction StartTransaction() => new Transaction();
    }
}
