using System.Windows.Forms;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    #region AgolBrowseSchemaControl class
    /// <summary>
    /// AgolBrowseSchemaControl is  a user control that allows the user to browse to and select a
    /// schema and class within a Feature Source.
    /// This class derives from the class: GenericBrowseSchemaControl.
    /// </summary>
	public partial class AgolBrowseSchemaControl : GenericBrowseSchemaControl
	{
		public AgolBrowseSchemaControl()
		{
		}

        #region Properties Overridden In Present Class

        protected override bool ButtonVisibleAddToMap
        {
            get
            {
                return false;
            }
        }

        protected override bool ButtonVisibleAddToMapWithQuery
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Methods Overridden In Present Class

        /// <summary>
        /// Raster classes get no geometry items; all other classes take the base behaviour.
        /// </summary>
        protected override unsafe void AddGeometryItems(SchemaClassTreeViewItem item, FdoClassDefinition* classDef, FdoIConnection* pConnection)
        {
            if (!IsRasterClass(classDef))
            {
                base.AddGeometryItems(item, classDef, pConnection);
            }
        }

        #endregion
    }
    #endregion
}
