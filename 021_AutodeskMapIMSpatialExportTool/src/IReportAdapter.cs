/*
 * Contract by which a prepared report is turned into output.
 */
using Autodesk.Map.IM.Forms.Report;

namespace Autodesk.Map.IM.SpatialExportTool
{
    public interface IReportAdapter
    {
        void Generate(Autodesk.Map.IM.Forms.Report.Report r);
    }
}
