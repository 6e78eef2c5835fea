// Stand-in for the map platform's native error kinds.
namespace AcMap
{
    public enum EErrType
    {
        kErrError,
        kErrWarning
    }
}
