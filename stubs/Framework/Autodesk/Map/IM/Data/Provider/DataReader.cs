// Stand-in for the framework's data reader: the rows a command's query gives, one after the other.
using System;
using System.Data;

namespace Autodesk.Map.IM.Data.Provider
{
    public class DataReader : IDisposable
    {
        private readonly IDataReader reader;

        internal DataReader(IDataReader reader)
        {
            this.reader = reader;
        }

        public object this[int index] => reader[index];

        public object this[string name] => reader[name];

        public bool Read() => reader.Read();

        public bool IsDBNull(int index) => reader.IsDBNull(index);

        public string GetString(int index) => Convert.ToString(reader.GetValue(index));

        public long GetInt64(int index) => Convert.ToInt64(reader.GetValue(index));

        public void Dispose() => reader.Dispose();
    }
}
