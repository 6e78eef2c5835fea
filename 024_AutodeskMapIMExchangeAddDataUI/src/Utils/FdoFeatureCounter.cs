/*
 * Counts the features of a mapped source class over an FDO connection, narrowed by the mapping
 * class's own filter and an optional extra geometry filter text. The factory picks a fast
 * aggregate COUNT query when the provider is flagged valid, an identity property name is given,
 * and both SelectAggregates and the COUNT function are supported. Otherwise it picks a fallback
 * that selects and walks every matching feature. Both counters apply the same filter logic from
 * the base class before executing. Both return int.MinValue when any exception occurs, so callers
 * must test for that value rather than catch exceptions.
 */
using System;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Filter;
using Autodesk.Gis.Map.Platform.DataExchange;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Utils
{
    /// <summary>
    /// Holds the connection, mapping class and extra filter shared by both counting strategies;
    /// subclasses only supply QueryCount.
    /// </summary>
    abstract class FdoFeatureCounter
    {
        protected IConnection FdoConnection { get; set; }

        protected MappingClass MappingClass { get; set; }

        /// <summary>
        /// An empty or null string means no extra filter; the shorter Create overload passes
        /// string.Empty.
        /// </summary>
        protected string ExtraGeomFilter { get; set; }

        protected FdoFeatureCounter(IConnection fdoConn, MappingClass mappingClass, string extraGeomFilter)
        {
            this.FdoConnection = fdoConn;
            this.MappingClass = mappingClass;
            this.ExtraGeomFilter = extraGeomFilter;
        }

        /// <summary>
        /// Returns the matching feature count, 0 when nothing matches, or int.MinValue when the
        /// query failed in either implementation.
        /// </summary>
        public abstract int QueryCount();

        /// <summary>
        /// Chooses one of three filters: the mapping filter alone, the mapping filter ANDed with
        /// the extra text, or the extra text alone. When neither exists, the select stays
        /// unfiltered and counts the whole class.
        /// </summary>
        protected void SetFilter(IBaseSelect select)
        {
            if (this.MappingClass.Filter != null
                && string.IsNullOrEmpty(this.ExtraGeomFilter))
            {
                select.SetFilter(this.MappingClass.Filter.ToString());
            }
            else if (this.MappingClass.Filter != null
                && !string.IsNullOrEmpty(this.ExtraGeomFilter))
            {
                Filter combineFilter = this.MappingClass.Filter.Combine(this.MappingClass.Filter,
                    BinaryLogicalOperations.BinaryLogicalOperations_And, this.ExtraGeomFilter);
                select.SetFilter(combineFilter.ToString());
            }
            else if (this.MappingClass.Filter == null
                && !string.IsNullOrEmpty(this.ExtraGeomFilter))
            {
                select.SetFilter(this.ExtraGeomFilter);
            }
        }
    }

    class FdoFeatureCounterFactory
    {
        /// <summary>
        /// Returns null, not a counter, when the connection or mapping class is null, so callers
        /// must check before calling QueryCount.
        /// </summary>
        public static FdoFeatureCounter Create(IConnection fdoConn, string identityName, bool isValidProvider, bool supportSelectAggregates, bool supportCountFunction, MappingClass mappingClass)
        {
            if (fdoConn == null || mappingClass == null)
            {
                return null;
            }

            return CreateInternal(fdoConn, identityName, isValidProvider, supportSelectAggregates, supportCountFunction, mappingClass, string.Empty);
        }

        public static FdoFeatureCounter Create(IConnection fdoConn, string identityName, bool isValidProvider, bool supportSelectAggregates, bool supportCountFunction, MappingClass mappingClass, string extraGeomFilter)
        {
            if (fdoConn == null || mappingClass == null)
            {
                return null;
            }

            return CreateInternal(fdoConn, identityName, isValidProvider, supportSelectAggregates, supportCountFunction, mappingClass, extraGeomFilter);
        }

        private static FdoFeatureCounter CreateInternal(IConnection fdoConn, string identityName, bool isValidProvider, bool supportSelectAggregates, bool supportCountFunction, MappingClass mappingClass, string extraGeomFilter)
        {
            // All four conditions must hold for the aggregate path; an empty identity name alone
            // forces the brute-force counter.
            if (isValidProvider
                && !string.IsNullOrEmpty(identityName)
                && supportSelectAggregates
                && supportCountFunction)
            {
                return new SelectAggregatesCounter(fdoConn, mappingClass, identityName, extraGeomFilter);
            }

            // Works with any provider that supports a plain select, at the cost of reading every
            // feature.
            return new BruteForceCounter(fdoConn, mappingClass, extraGeomFilter);
        }
    }

    class SelectAggregatesCounter : FdoFeatureCounter
    {
        /// <summary>
        /// Name of the property passed to COUNT; the factory only guarantees it is non-empty.
        /// </summary>
        private string IdentityName { get; set; }

        public SelectAggregatesCounter(IConnection fdoConn, MappingClass mappingClass, string identityName, string extraFilterText)
            : base(fdoConn, mappingClass, extraFilterText)
        {
            this.IdentityName = identityName;
        }

        public override int QueryCount()
        {
            int count = 0;
            // Alias of the computed COUNT column; ParseQuery reads the result back by this same
            // name.
            const string PROPERTY_NAME = "FEATURE_COUNT";

            try
            {
                // If the command is not an ISelectAggregates, the as-cast yields null, and the
                // resulting exception is turned into int.MinValue by the catch below.
                using (ISelectAggregates select = FdoConnection.CreateCommand(CommandType.CommandType_SelectAggregates) as ISelectAggregates)
                {
                    select.SetFeatureClassName(MappingClass.SourceClassName);
                    this.SetFilter(select);
                    select.PropertyNames.Add(new ComputedIdentifier(PROPERTY_NAME,
                        new Function("COUNT", new Expression[] { new Identifier(IdentityName) })));

                    count = ParseQuery(select, PROPERTY_NAME);

                    // The filter created by SetFilter is disposed explicitly; checking Disposed
                    // avoids disposing it twice.
                    if (select.Filter != null && !select.Filter.Disposed)
                    {
                        select.Filter.Dispose();
                    }
                }
            }
            catch
            {
                // Any failure, whether in command creation, filter parsing or execution, collapses
                // into this value.
                count = int.MinValue;
            }

            return count;
        }

        /// <summary>
        /// Reads only the first row. It returns 0 when there is no row, when the value is null, or
        /// when the column type is none of the handled numeric types.
        /// </summary>
        private int ParseQuery(ISelectAggregates select, string propertyName)
        {
            int count = 0;

            select.Prepare();
            using (IDataReader reader = select.Execute())
            {
                if (reader.ReadNext() && !reader.IsNull(propertyName))
                {
                    DataType propertyType = reader.GetDataType(propertyName);
                    switch (propertyType)
                    {
                        case DataType.DataType_Int16:
                            count = reader.GetInt16(propertyName);
                            break;
                        case DataType.DataType_Int32:
                            count = (int)reader.GetInt32(propertyName);
                            break;
                        case DataType.DataType_Int64:
                            // A count above int.MaxValue wraps when cast in the default unchecked
                            // context.
                            count = (int)reader.GetInt64(propertyName);
                            break;
                        case DataType.DataType_Double:
                            // Convert.ToInt64 rounds to the nearest integer, with halves going to
                            // even, so 2.5 becomes 2 before the cast to int.
                            count = (int)Convert.ToInt64(reader.GetDouble(propertyName));
                            break;
                        case DataType.DataType_Single:
                            count = (int)Convert.ToInt64(reader.GetSingle(propertyName));
                            break;
                        case DataType.DataType_Decimal:
                            // Decimal results are read through GetDouble and rounded the same way.
                            count = (int)Convert.ToInt64(reader.GetDouble(propertyName));
                            break;
                    }
                }

                reader.Close();
            }

            return count;
        }
    }

    /// <summary>
    /// Makes no use of aggregate support; the time taken grows linearly with the number of matching
    /// features.
    /// </summary>
    class BruteForceCounter : FdoFeatureCounter
    {
        public BruteForceCounter(IConnection fdoConn, MappingClass mappingClass, string extraFilterText)
            : base(fdoConn, mappingClass, extraFilterText)
        {
        }

        public override int QueryCount()
        {
            int count = 0;

            try
            {
                using (ISelect select = FdoConnection.CreateCommand(CommandType.CommandType_Select) as ISelect)
                {
                    select.SetFeatureClassName(MappingClass.SourceClassName);
                    this.SetFilter(select);
                    select.Prepare();

                    using (IFeatureReader reader = select.Execute())
                    {
                        while (reader.ReadNext())
                        {
                            ++count;
                        }

                        reader.Close();
                    }

                    if (select.Filter != null && !select.Filter.Disposed)
                    {
                        select.Filter.Dispose();
                    }
                }
            }
            catch
            {
                // Any failure during select or iteration yields int.MinValue, and the partial
                // count is discarded.
                count = int.MinValue;
            }

            return count;
        }
    }
}
