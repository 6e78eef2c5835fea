using System.Collections.Generic;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Framework
{
    /// <summary>
    /// The mapping editor of a source plug-in: its control, the controls that map types and values, and the sources it
    /// maps, each with the context the control edits.
    /// </summary>
    public interface IMappingControl
    {
        System.Windows.Controls.Control MappingControl { get; }

        IPropertyMappingControl ValueMappingControl { get; set; }

        IPropertyMappingControl TypeMappingControl { get; set; }

        MappingControlContext MappingControlContext { get; }

        IList<IAddDataSource> DataSources { get; }

        void AddDataSources(ICollection<IAddDataSource> sources);

        void RemoveDataSources(ICollection<IAddDataSource> sources = null);
    }
}
