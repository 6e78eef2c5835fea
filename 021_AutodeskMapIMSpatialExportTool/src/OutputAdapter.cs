/*
 * Report adapter that writes the report as ASCII to the file path fixed when the adapter is
 * constructed.
 */
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms.Report;


namespace Autodesk.Map.IM.SpatialExportTool
{
    public class OutputAdapter : IReportAdapter
    {
       private string _fileName;
        
       
        
        public OutputAdapter(string fileName)
        {
            _fileName = fileName;


        }

        public void Generate(Autodesk.Map.IM.Forms.Report.Report r)
        {
            r.SaveAscii(_fileName);
        } 
  
    }

}
