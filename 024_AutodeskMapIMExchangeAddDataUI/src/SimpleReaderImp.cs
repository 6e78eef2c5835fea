/*
 * Wraps an FDO reader so callers can step through the values of one named property. The
 * constructors work out the property's FDO data type once, and ReadValue then calls the matching
 * typed getter for each row. SimpleFeatReaderImp builds on this to return each distinct non-null
 * value only once, caching the values it has returned. Close releases the wrapped reader, after
 * which ReadNext returns false and the base ReadValue returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Schema;
using Autodesk.Gis.UI.ExpressionEditor;
using OSGeo.FDO.Commands.SpatialContext;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    internal class SimpleReaderImp : ISimpleDataReader
    {
        public IReader Reader
        {
            get;
            private set;
        }

        public string PropName
        {
            get;
            private set;
        }

        public DataType FdoTypeResult
        {
            get;
            private set;
        }

        public SimpleReaderImp(IFeatureReader reader, string propName)
        {
            Reader = reader;
            PropName = propName;

            // BLOB is the fallback type, and ReadValue returns null for it, so a property that is
            // not a data property yields no values.
            FdoTypeResult = DataType.DataType_BLOB;

            if (null != reader)
            {
                ClassDefinition classDef = reader.GetClassDefinition();
                PropertyDefinitionCollection pdefs = classDef.Properties;
                // The type is looked up in the class definition of the feature reader, indexed by
                // property name.
                PropertyDefinition pdef = pdefs[propName];

                if (pdef.PropertyType == PropertyType.PropertyType_DataProperty)
                {
                    DataPropertyDefinition dpdef = pdef as DataPropertyDefinition;

                    if (null != dpdef)
                    {
                        FdoTypeResult = dpdef.DataType;
                    }
                }
            }
        }

        /// <summary>
        /// Variant for plain data readers, which report property and data types directly instead of
        /// through a class definition.
        /// </summary>
        protected SimpleReaderImp(IDataReader reader, string propName)
        {
            Reader = reader;
            PropName = propName;

            FdoTypeResult = DataType.DataType_BLOB;

            if (Reader != null)
            {
                PropertyType propType = reader.GetPropertyType(PropName);

                if (propType == PropertyType.PropertyType_DataProperty)
                {
                    FdoTypeResult = reader.GetDataType(PropName);
                }
            }
        }

        #region ISimpleReader Members

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Closes, disposes and then forgets the reader, so a second Close or Dispose does nothing.
        /// </summary>
        public void Close()
        {
            if (null != Reader)
            {
                Reader.Close();
                Reader.Dispose();
                Reader = null;
            }
        }

        public virtual bool ReadNext()
        {
            return (null != Reader && Reader.ReadNext());
        }

        /// <summary>
        /// Returns null when the reader is closed, the current value is null, or the type is BLOB
        /// or CLOB. Date-times come back as the string form of an FDO DataValue, and decimals are
        /// read with GetDouble.
        /// </summary>
        public virtual Object ReadValue()
        {
            object retVal = null;

            if (Reader != null)
            {
                if (!Reader.IsNull(PropName))
                {
                    switch (FdoTypeResult)
                    {
                        case DataType.DataType_BLOB:
                        case DataType.DataType_CLOB:
                            retVal = null;
                            break;
                        case DataType.DataType_Boolean:
                            retVal = Reader.GetBoolean(PropName);
                            break;
                        case DataType.DataType_Byte:
                            retVal = Reader.GetByte(PropName);
                            break;
                        case DataType.DataType_DateTime:
                            DateTime dtvalue = Reader.GetDateTime(PropName);
                            retVal = new OSGeo.FDO.Expression.DataValue(dtvalue).ToString();
                            break;
                        case DataType.DataType_Decimal:
                            retVal = Reader.GetDouble(PropName);
                            break;
                        case DataType.DataType_Double:
                            retVal = Reader.GetDouble(PropName);
                            break;
                        case DataType.DataType_Int16:
                            retVal = Reader.GetInt16(PropName);
                            break;
                        case DataType.DataType_Int32:
                            retVal = Reader.GetInt32(PropName);
                            break;
                        case DataType.DataType_Int64:
                            retVal = Reader.GetInt64(PropName);
                            break;
                        case DataType.DataType_Single:
                            retVal = Reader.GetSingle(PropName);
                            break;
                        case DataType.DataType_String:
                            retVal = Reader.GetString(PropName);
                            break;
                    }
                }
            }

            return retVal;
        }

        #endregion

    }

    /// <summary>
    /// Returns only the distinct non-null values of the property, in the order they are first seen.
    /// Each returned value is kept in a list, and ReadValue serves it from that list instead of
    /// from the reader.
    /// </summary>
    internal class SimpleFeatReaderImp : SimpleReaderImp
    {
        private Hashtable _cachedDistObjects = new Hashtable();
        private List<Object> _cachedObjects = new List<object>();
        /// <summary>
        /// Position of the current value in _cachedObjects; it stays -1 until the first successful
        /// ReadNext.
        /// </summary>
        private int _index = -1;

        public SimpleFeatReaderImp(IFeatureReader reader, string propName)
            : base(reader, propName)
        {
        }

        /// <summary>
        /// Skips nulls and values already returned, comparing with Equals in a linear scan of the
        /// list. For example, reader values 5, null, 5, 7 give true with 5, then true with 7, then
        /// false.
        /// </summary>
        public override bool ReadNext()
        {
            bool retVal = false;
            Object val = null;
            do
            {
                retVal = base.ReadNext();
                if (!retVal)
                    break;
                val = base.ReadValue();
            }
            while (val == null || _cachedObjects.Contains(val));

            if (retVal)
            {
                // Both caches take the new value; it cannot be present already, because the loop
                // above rejected repeats.
                _cachedDistObjects.Add(val, new Object()); _cachedObjects.Add(val);
            }

            if (retVal)
                _index++;

            return retVal;
        }

        /// <summary>
        /// Returns null before the first successful ReadNext; after that it returns the cached
        /// value, even once the reader is closed.
        /// </summary>
        public override Object ReadValue()
        {
            object retVal = null;
            if (_index != -1)
            {
                retVal = _cachedObjects[_index];
            }

            return retVal;
        }

    }

}
