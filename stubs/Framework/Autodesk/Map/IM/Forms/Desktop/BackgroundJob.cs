// Stand-in for the framework's background job: the work a status form runs on a worker thread.
using Autodesk.Map.IM.Data.Util;

namespace Autodesk.Map.IM.Forms.Desktop
{
    public delegate void BackgroundJob<T>(IStatusDisplay progressForm, params T[] parameters);
}
