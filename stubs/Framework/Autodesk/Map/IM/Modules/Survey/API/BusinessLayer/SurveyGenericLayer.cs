// Stand-in for the survey module's generic layer: the reference (default values) row of a survey table, kept per document in memory.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public static class SurveyGenericLayer
    {
        private static readonly ConditionalWeakTable<TBConnection, Dictionary<string, Dictionary<string, object>>> Rows =
            new ConditionalWeakTable<TBConnection, Dictionary<string, Dictionary<string, object>>>();

        /// <summary>The row of default values that the reference table holds for the table (column name -> value); made empty on first use.</summary>
        public static object GetGenericReferenceRow(TBConnection connection, string tableName, string referenceTableName)
        {
            lock (Rows)
            {
                Dictionary<string, Dictionary<string, object>> rows = Rows.GetOrCreateValue(connection);
                string key = tableName + "|" + referenceTableName;
                Dictionary<string, object> row;
                if (!rows.TryGetValue(key, out row))
                {
                    row = new Dictionary<string, object>();
                    rows.Add(key, row);
                }

                return row;
            }
        }
    }
}
