// Stand-in for the framework's status display that shows nothing: it keeps what is set.
namespace Autodesk.Map.IM.Data.Util
{
    public class DummyStatusDisplay : IStatusDisplay
    {
        public string Status { get; set; }

        public int Value { get; set; }

        public bool CancelRequested => false;

        public int Minimum { get; set; }

        public int Maximum { get; set; } = 100;

        public int UpdateInterval { get; set; } = 1;
    }
}
