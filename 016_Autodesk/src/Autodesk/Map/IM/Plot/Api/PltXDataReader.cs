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

		public bool IsTbPlot
		{
			get
			{
				return isTbPlot;
			}
		}
	}
}
