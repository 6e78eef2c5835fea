// Stand-in for the framework's error of a feature id that no feature has.
namespace Autodesk.Map.IM.Data
{
    public class InvalidFIDException : System.Exception
    {
        public InvalidFIDException(long fid)
            : base("No feature has the FID " + fid + ".")
        {
            Fid = fid;
        }

        public long Fid { get; }
    }
}
