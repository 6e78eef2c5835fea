// Stand-in for the CAD host's native error status codes.
namespace Acad
{
    public enum ErrorStatus
    {
        OK = 0,
        NotImplementedYet = 3,
        InvalidInput = 5,
        KeyNotFound = 33,
        NullObjectId = 40,
        WasErased = 51,
        NotOpenForWrite = 62,
        InvalidOwnerObject = 103
    }
}
