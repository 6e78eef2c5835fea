using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Configure Layer Control for Wms
    /// </summary>
    public class WMSConfigureLayerControl : WMSBrowseSchemaControl
    {
        #region Fields (1)
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Properties (9)


        protected string _schemaName;
        protected string _className;


        #endregion

        #region Constructors (1)

        /// <summary>
        /// the constructor of class WMSConfigureLayerControl
        /// </summary>
        public WMSConfigureLayerControl()
        {
            _schemaName = string.Empty;
            _className = string.Empty;

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Set after InitializeComponent so the base list is already built; this panel shows
            // layers without check boxes.
            _listViewSchema.CheckBoxes = false;

            // Keeps this object reachable until the constructor finishes, because the base class
            // works with native pointers.
            GC.KeepAlive(this);
        }
        #endregion Constructors

        #region Methods (8)

        /// <summary>
        /// Check to see if the class is visible
        /// </summary>
        /// <param name="pSchema">a pointer of NamedCollection&lt;SpatialContext&gt;</param>
        /// <param name="className">the classDefinition</param>
        /// <returns><c>true</c> if the specified p schema is class visible; otherwise, <c>false</c>.</returns>
        public override unsafe bool IsClassVisible(void* pSchema, string className)
        {
            // An empty class name is always rejected, even when the schema is visible.
            bool retVal = IsSchemaVisible(pSchema) && !string.IsNullOrEmpty(className);
            if (retVal)
            {
                // Only the one class named in _className is visible. While _className is still
                // empty, nothing matches.
                retVal = _className == className;
            }
            // Keeps this object alive across the native pointer call above.
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Determines whether [is column combo box editable] [the specified i col].
        /// </summary>
        /// <param name="iCol">The i col.</param>
        /// <param name="iRow">The i row.</param>
        /// <returns><c>true</c> if [is column combo box editable] [the specified i col]; otherwise, <c>false</c>.</returns>
        protected override bool IsColumnComboBoxEditable(int iCol, int iRow)
        {
            // Combo cells are read-only for every row and column.
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether [button visible refresh schema].
        /// </summary>
        /// <value><c>true</c> if [button visible refresh schema]; otherwise, <c>false</c>.</value>
        protected override bool ButtonVisibleRefreshSchema
        {
            get
            {
                // Hides the refresh button, since this panel only configures layers.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [button visible edit coordinate systems].
        /// </summary>
        /// <value><c>true</c> if [button visible edit coordinate systems]; otherwise, <c>false</c>.</value>
        protected override bool ButtonVisibleEditCoordinateSystems
        {
            get
            {
                // Hides coordinate system editing here; the coordinate system comes from each
                // layer's EPSG code.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [button visible add to map].
        /// </summary>
        /// <value><c>true</c> if [button visible add to map]; otherwise, <c>false</c>.</value>
        protected override bool ButtonVisibleAddToMap
        {
            get
            {
                // Hides add-to-map; the panel is not used to insert layers.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [button visible add to map with query].
        /// </summary>
        /// <value><c>true</c> if [button visible add to map with query]; otherwise, <c>false</c>.</value>
        protected override bool ButtonVisibleAddToMapWithQuery
        {
            get
            {
                // Hides the query variant of add-to-map as well.
                return false;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // components is null only if InitializeComponent did not run.
                components?.Dispose();
                GC.KeepAlive(this);
            }
            // The base class is always disposed, whether or not disposing is true.
            base.Dispose(fDisposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            new ComponentResourceManager(typeof(WMSConfigureLayerControl));
            SuspendLayout();
            // 
            // WMSConfigureLayerControl
            // 
            this.Name = "WMSConfigureLayerControl";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Methods
    }
}
