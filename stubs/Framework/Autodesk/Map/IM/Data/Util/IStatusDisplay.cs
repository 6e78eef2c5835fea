// Stand-in for the framework's progress display handed to background jobs: status text, progress value, cancel request.
namespace Autodesk.Map.IM.Data.Util
{
    public interface IStatusDisplay
    {
        string Status { get; set; }

        int Value { get; set; }

        bool CancelRequested { get; }

        int Minimum { get; set; }

        int Maximum { get; set; }

        int UpdateInterval { get; set; }
    }
}
