using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using System.Globalization;

namespace Autodesk.Map.IM.Plot.Api
{
	public partial class PltXDataReader
	{
		private Dictionary<string, string> parameters;
		private bool isTbPlot;

		public PltXDataReader(DBObject dbObject)
		{
			CtorInit(dbObject);
		}

		public bool TryGetString(String parameterName, ref String stringValue)
		{
			if (null == parameterName)
			{
				throw new ArgumentNullException("parameterName");
			}

			if (parameterName.Length == 0)
			{
				throw new ArgumentException("Parameter must not be an empty string", "parameterName");
			}

			// Lookup goes by exact key; a missing name leaves stringValue null and returns false.
			return parameters.TryGetValue(parameterName, out stringValue);
		}

    public bool TryGetLong(String parameterName, ref long longValue)
		{
      string val = null;
      // On every failure path the output is long.MinValue, including when the string exists but
      // does not parse.
      longValue = long.MinValue;

      if(!TryGetString(parameterName, ref val))
      {
        return false;
      }

      return long.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out longValue);
		}

		/// <summary>
		/// Reads the plot's extended data of the object: name and value pairs, written by PltXDataWriter.
		/// An object without such data is no plot object and has no values.
		/// </summary>
		private void CtorInit(DBObject dbObject)
		{
			if (null == dbObject)
			{
				throw new ArgumentNullException("dbObject");
			}
			parameters = new Dictionary<string, string>(StringComparer.Ordinal);
			ResultBuffer data = dbObject.GetXDataForApplication(PltXDataWriter.ApplicationName);
			isTbPlot = (null != data);
			if (!isTbPlot)
			{
				return;
			}
			TypedValue[] values = data.AsArray();
			// The first value is the application name; the rest come in pairs. A later pair of the same
			// name wins.
			for (int i = 1; i + 1 < values.Length; i += 2)
			{
				parameters[Convert.ToString(values[i].Value, CultureInfo.InvariantCulture)] = Convert.ToString(values[i + 1].Value, CultureInfo.InvariantCulture);
			}
		}

		public bool IsTbPlot
		{
			get
			{
				return isTbPlot;
			}
		}
	}
}
