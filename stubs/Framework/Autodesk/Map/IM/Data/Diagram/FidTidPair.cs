// Stand-in for the framework's pair of a feature id and the id of its feature class (table).
namespace Autodesk.Map.IM.Data.Diagram
{
    public class FidTidPair
    {
        public FidTidPair(long fid, long tid)
        {
            Fid = fid;
            Tid = tid;
        }

        public long Fid { get; }

        public long Tid { get; }
    }
}
