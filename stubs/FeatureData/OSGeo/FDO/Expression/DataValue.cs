// Stand-in for the feature data objects API's literal data values (a date and time as TIMESTAMP 'yyyy-MM-dd HH:mm:ss').
using System;
using System.Globalization;

namespace OSGeo.FDO.Expression
{
    public class DataValue : Expression
    {
        private readonly DateTime? dateTime;

        protected DataValue()
        {
        }

        public DataValue(DateTime value)
        {
            dateTime = value;
        }

        public override string ToString()
        {
            return dateTime.HasValue ? "TIMESTAMP '" + dateTime.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'" : base.ToString();
        }
    }
}
