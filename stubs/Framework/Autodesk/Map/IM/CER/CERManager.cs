// Stand-in for the error-report and usage-metrics client: there is no metrics service here, so nothing is uploaded.
using log4net;

namespace Autodesk.Map.IM.CER
{
    public static class CERManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CERManager));

        public static void UpdateMetrics()
        {
            log.Info("No metrics service is configured; usage metrics are not uploaded.");
        }
    }
}
