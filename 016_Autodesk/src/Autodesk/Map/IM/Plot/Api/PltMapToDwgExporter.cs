using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Map.IM.Plot.Api
{
	public partial class PltMapToDwgExporter
  {
		protected Document doc;

		public PltMapToDwgExporter(Document doc)
		{
			if (null == doc)
			{
				throw new ArgumentNullException("doc");
			}
			this.doc = doc;
		}

		public ExportResult ExportDatabase(string exportedFileUri, bool useMapToAcad)
		{
			// Exporting with no second argument passes null to the three-argument overload.
			return ExportDatabase(exportedFileUri, null, useMapToAcad);
		}
	}
}
