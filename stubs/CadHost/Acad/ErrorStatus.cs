// Stand-in for the CAD host's native error status codes.
namespace Acad
{
    public enum ErrorStatus
    {
    }
}
