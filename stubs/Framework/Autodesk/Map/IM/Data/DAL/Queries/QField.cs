// Stand-in for the framework's query field: a column of a query table (of the queried class when no table is named).
using System.Globalization;

namespace Autodesk.Map.IM.Data.DAL.Queries
{
    public class QField
    {
        public QField(string name)
            : this(null, name)
        {
        }

        public QField(QTable table, string name)
        {
            Table = table;
            Name = name;
        }

        public QTable Table { get; }

        public string Name { get; }

        /// <summary>The condition that the field holds the value.</summary>
        public static Condition operator ==(QField field, long value)
        {
            return new Condition(row => Equals(Convert(row(field)), Convert(value)));
        }

        public static Condition operator !=(QField field, long value)
        {
            return new Condition(row => !Equals(Convert(row(field)), Convert(value)));
        }

        public override bool Equals(object obj) => ReferenceEquals(this, obj);

        public override int GetHashCode() => base.GetHashCode();

        private static string Convert(object value) => System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
