/*
 * Provides a sample mapping control. It uses a GisFileMappingControl for the main view and two
 * PropertyDataMappingControl instances for type and value mapping, all made in the constructor.
 * Each data-source member works only when the main control is a GisFileMappingControl. Because
 * MappingControl has a private setter, outside code cannot replace the main control.
 */
using System.Collections.Generic;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;
using Autodesk.Map.IM.Exchange.AddData.UI.Framework;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// It's a sample control to demonstrate how the mapping control could be integrated with the AddData dialog.
    /// </summary>
    public class DefaultMappingControl : IMappingControl
    {

        public DefaultMappingControl()
        {
            MappingControl = new GisFileMappingControl();
            TypeMappingControl = new PropertyDataMappingControl();
            ValueMappingControl = new PropertyDataMappingControl();
        }

        public System.Windows.Controls.Control MappingControl
        {
            get;
            private set;
        }

        public IPropertyMappingControl ValueMappingControl
        {
            get;
            set;
        }

        public IPropertyMappingControl TypeMappingControl
        {
            get;
            set;
        }

        public MappingControlContext MappingControlContext
        {
            get 
            {
                // Returns null when there is no main control or when it is some other control
                // type.
                if (MappingControl == null)
                    return null;
                GisFileMappingControl ctrl = MappingControl as GisFileMappingControl;
                if (ctrl == null)
                    return null;
                return ctrl.ActiveContext;
            }
        }

        public IList<IAddDataSource> DataSources
        {
            get
            {
                GisFileMappingControl ctrl = MappingControl as GisFileMappingControl;
                // Returns a new empty list, not null, so changes made to it reach no control.
                if (ctrl == null)
                    return new List<IAddDataSource>();
                return ctrl.DataSources;
            }
        }

        public void AddDataSources(ICollection<IAddDataSource> sources)
        {
            GisFileMappingControl ctrl = MappingControl as GisFileMappingControl;
            // Adding needs a usable main control, so a missing one throws. Removal, by contrast,
            // silently does nothing.
            if (ctrl == null)
                throw new AddDataException(string.Format(Properties.Resources.AddSourceCtlNull, "MappingImp.MappingControl"));
            
            ctrl.AddDataSources(sources);
        }

        /// <summary>
        /// The null default is passed straight on; its meaning is up to
        /// GisFileMappingControl.RemoveDataSources.
        /// </summary>
        public void RemoveDataSources(ICollection<IAddDataSource> sources = null)
        {
            GisFileMappingControl ctrl = MappingControl as GisFileMappingControl;
            if (ctrl != null)
                ctrl.RemoveDataSources(sources);
        }
    }
}
