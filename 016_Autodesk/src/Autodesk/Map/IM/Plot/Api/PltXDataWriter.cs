using System;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Map.IM.Plot.Api
{
	public partial class PltXDataWriter
	{
		private DBObject dbObject;
		private Database database;
		private bool used;
		private ResultBuffer xData;

		public PltXDataWriter(DBObject dbObject, Database database)
		{
			// Fields are assigned before the null checks, so a throwing constructor never reaches
			// RegisterXData or InitXDataBuffer.
			this.dbObject = dbObject;
			this.database = database;
			used = false;

			if (null == dbObject) {
				throw new ArgumentNullException("dbObject");
			}

			if (null == database) {
				throw new ArgumentNullException("database");
			}

			RegisterXData();
			InitXDataBuffer();
		}

		public PltXDataWriter(DBObject dbObject)
		{
			this.dbObject = dbObject;
			// Without a database, WriteXDataStack writes straight to the passed object, which must
			// already be open for write.
			this.database = null;
			used = false;

			if (null == dbObject) {
				throw new ArgumentNullException("dbObject");
			}

			RegisterXData();
			InitXDataBuffer();
		}

		public void WriteXDataStack()
		{
			// A writer is single use; a second call throws even if the first write failed partway.
			if (used)
			{
				throw new System.InvalidOperationException("This object has already been used for in a writing operation");
			}
			used = true;
      
			// open the entity for write
			using (Transaction trans = (null != database) ? database.TransactionManager.StartTransaction() : null)
			{
        // Add the registered XData to the entity
				DBObject obj = (null != database) ? trans.GetObject(dbObject.ObjectId, OpenMode.ForWrite) : dbObject;
        // This replaces the object's whole XData with the collected buffer rather than merging
        // with what is already there.
        obj.XData = xData;

        // Commit and save the changes
        if(null != trans)
				{
					trans.Commit();
				}
			}
		}

		public void AddValue(String parameterName, ObjectId objectId)
		{
	    // Object ids are stored as their handle value in invariant culture, so TryGetLong can
	    // parse them back and compare with Handle.Value.
	    string val = objectId.Handle.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			AddValue(parameterName, val);
		}

		public void AddValue(String parameterName, long parameterValue)
		{
      string val = parameterValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
			AddValue(parameterName, val);
		}

		private void CtorInit()
		{
			RegisterXData();
			InitXDataBuffer();
		}

		/// <summary>
		/// The name the plot's extended data is written under; readers take an object as a plot's own when
		/// it carries data of this name.
		/// </summary>
		internal const string ApplicationName = "TbPlotXData";

		public void AddValue(String parameterName, String parameterValue)
		{
			if (null == parameterName)
			{
				throw new ArgumentNullException("parameterName");
			}
			if (parameterName.Length == 0)
			{
				throw new ArgumentException("Parameter must not be an empty string", "parameterName");
			}
			// Each value is a name and a text, read back by PltXDataReader in pairs.
			xData.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, parameterName));
			xData.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, parameterValue ?? string.Empty));
		}

		/// <summary>
		/// Registers the application name in the drawing (the one given, else the object's own), as the
		/// host requires before extended data of that name can be written.
		/// </summary>
		private void RegisterXData()
		{
			Database db = (null != database) ? database : dbObject.Database;
			if (null == db)
			{
				return;
			}
			using (Transaction trans = db.TransactionManager.StartTransaction())
			{
				RegAppTable table = (RegAppTable)trans.GetObject(db.RegAppTableId, OpenMode.ForRead);
				if (!table.Has(ApplicationName))
				{
					table.UpgradeOpen();
					RegAppTableRecord record = new RegAppTableRecord();
					record.Name = ApplicationName;
					table.Add(record);
					trans.AddNewlyCreatedDBObject(record, true);
				}
				trans.Commit();
			}
		}

		/// <summary>
		/// Starts the value stack with the application name: written alone, it clears the object's plot data.
		/// </summary>
		private void InitXDataBuffer()
		{
			xData = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, ApplicationName));
		}
	}
}
