// Stand-in for the framework's database error: the database connection broke off while reading.
namespace Autodesk.Map.IM.Exception.DbException
{
    public class EndOfFileOnCommunicationChannelException : IMException
    {
        public EndOfFileOnCommunicationChannelException(string message) : base(message)
        {
        }
    }
}
