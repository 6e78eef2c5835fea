/*
 * Adapts a TopobaseUIMappingControl to IMappingControl, with separate PropertyDataMappingControl
 * instances for type and value mapping. Data-source calls are forwarded after a cast of
 * MappingControl. When the cast fails, the context is null, DataSources returns a new empty list,
 * AddDataSources throws AddDataException, and RemoveDataSources does nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Autodesk.Map.IM.Exchange.AddData.UI;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;
using Autodesk.Map.IM.Exchange.AddData.UI.Framework;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    public class TopobaseMappingControl : IMappingControl
    {
        public TopobaseMappingControl()
        {
            MappingControl = new TopobaseUIMappingControl();
            TypeMappingControl = new PropertyDataMappingControl();
            ValueMappingControl = new PropertyDataMappingControl();
        }

        public Control MappingControl { get; private set; }
        public IPropertyMappingControl ValueMappingControl { get; set; }
        public IPropertyMappingControl TypeMappingControl { get; set; }

        public MappingControlContext MappingControlContext
        {
            get
            {
                // Null is returned both when MappingControl is null and when it has another type.
                return MappingControl == null ? null : (MappingControl as TopobaseUIMappingControl) == null ? null : (MappingControl as TopobaseUIMappingControl).ActiveContext;
            }
        }

        public IList<IAddDataSource> DataSources
        {
            get
            {
                if((MappingControl as TopobaseUIMappingControl) == null)
                {
                    return new List<IAddDataSource>();
                }
                else
                {
                    // The list is returned as the inner control exposes it.
                    return (MappingControl as TopobaseUIMappingControl).DataSources;
                }
            }
        }

        public void AddDataSources(ICollection<IAddDataSource> sources)
        {
            if ((MappingControl as TopobaseUIMappingControl) == null)
                throw new AddDataException(String.Format(Resources.AddSourceCtlNull, "MappingImp.MappingControl"));

            (MappingControl as TopobaseUIMappingControl).AddDataSources(sources);
        }

        /// <summary>
        /// A null argument is forwarded unchanged to the inner control.
        /// </summary>
        public void RemoveDataSources(ICollection<IAddDataSource> sources = null)
        {
            if ((MappingControl as TopobaseUIMappingControl) != null)
                (MappingControl as TopobaseUIMappingControl).RemoveDataSources(sources);
        }
    }
}
