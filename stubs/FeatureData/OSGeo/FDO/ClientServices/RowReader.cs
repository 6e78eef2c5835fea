// Stand-in for a provider's readers: steps through rows of property values held in memory; the kinds of values come from the class read, or from the values themselves.
using System;
using System.Collections.Generic;
using System.Globalization;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Schema;

namespace OSGeo.FDO.ClientServices
{
    /// <summary>
    /// Keeps a cursor into the row list that starts before the first row: ReadNext moves it on and
    /// Close moves it past the end. Each getter takes the current row's value and converts it with
    /// the invariant culture. A getter throws InvalidOperationException when the cursor is on no
    /// row, and the provider's exception for a name the row lacks.
    /// </summary>
    internal class RowReader : IFeatureReader, IDataReader
    {
        private readonly ClassDefinition definition;
        private readonly IList<Dictionary<string, object>> rows;
        private int position = -1;

        public RowReader(ClassDefinition definition, IList<Dictionary<string, object>> rows)
        {
            this.definition = definition;
            this.rows = rows;
        }

        public ClassDefinition GetClassDefinition() => definition;

        public bool ReadNext() => ++position < rows.Count;

        public void Close()
        {
            position = rows.Count;
        }

        public void Dispose()
        {
            Close();
        }

        private object Value(string name)
        {
            if (position < 0 || position >= rows.Count)
                throw new InvalidOperationException("No row was read");
            object value;
            if (!rows[position].TryGetValue(name, out value))
                throw new Common.Exception("The reader has no property " + name);
            return value;
        }

        public bool IsNull(string name) => Value(name) == null;

        public byte[] GetLOB(string name) => (byte[])Value(name);

        public bool GetBoolean(string name) => Convert.ToBoolean(Value(name), CultureInfo.InvariantCulture);

        public byte GetByte(string name) => Convert.ToByte(Value(name), CultureInfo.InvariantCulture);

        public DateTime GetDateTime(string name) => Convert.ToDateTime(Value(name), CultureInfo.InvariantCulture);

        public double GetDouble(string name) => Convert.ToDouble(Value(name), CultureInfo.InvariantCulture);

        public short GetInt16(string name) => Convert.ToInt16(Value(name), CultureInfo.InvariantCulture);

        public int GetInt32(string name) => Convert.ToInt32(Value(name), CultureInfo.InvariantCulture);

        public long GetInt64(string name) => Convert.ToInt64(Value(name), CultureInfo.InvariantCulture);

        public float GetSingle(string name) => Convert.ToSingle(Value(name), CultureInfo.InvariantCulture);

        public string GetString(string name) => Convert.ToString(Value(name), CultureInfo.InvariantCulture);

        /// <summary>The property's data type in the class; a computed value's type follows the value.</summary>
        public DataType GetDataType(string name)
        {
            if (definition?.Properties[name] is DataPropertyDefinition data)
                return data.DataType;
            object value = rows.Count > 0 && rows[0].TryGetValue(name, out value) ? value : null;
            return value is long || value is int ? DataType.DataType_Int64 : value is double ? DataType.DataType_Double : DataType.DataType_String;
        }

        public PropertyType GetPropertyType(string name)
        {
            PropertyDefinition property = definition?.Properties[name];
            return property == null ? PropertyType.PropertyType_DataProperty : property.PropertyType;
        }
    }
}
