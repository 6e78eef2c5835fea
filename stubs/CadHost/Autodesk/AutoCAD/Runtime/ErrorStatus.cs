// Stand-in for the CAD host's error codes carried by its runtime exception.
namespace Autodesk.AutoCAD.Runtime
{
    public enum ErrorStatus
    {
        OK = 0,
        InvalidInput,
        KeyNotFound,
        FileNotFound,
        NoDatabase,
        UnknownObject,
        WasErased,
        NotApplicable,
        NoActiveTransactions,
        DuplicateRecordName,
        InvalidLayout,
    }
}
