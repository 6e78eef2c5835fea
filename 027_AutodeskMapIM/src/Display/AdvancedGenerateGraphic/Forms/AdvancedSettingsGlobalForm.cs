using System;
using System.Windows.Forms;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties;
using Autodesk.Map.IM.Map;
using JetBrains.Annotations;
using OSGeo.FDO.Filter;

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Forms
{
    /// <summary>
    /// Represents the form with the advanced settings that major graphic generation algorithms are based on. 
    /// </summary>
    public partial class AdvancedSettingsGlobalForm : Form, IAdvancedSettings
    {
        /// <summary>
        /// Creates an instance of AdvancedSettingsGlobalForm class
        /// </summary>
        [Obsolete("Used for Designer only", true)]
        public AdvancedSettingsGlobalForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates an instance of AdvancedSettingsGlobalForm class
        /// </summary>
        /// <param name="application">The application object that holds this plugin</param>
        /// <param name="settings">Settings that are part of application</param>
        public AdvancedSettingsGlobalForm([NotNull] Autodesk.Map.IM.Forms.Application application, MapSettings settings)
        {
            // Checked before any control is created, so a null application fails at once instead
            // of when the connection is read.
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }
            InitializeComponent();
            // Must be assigned before LoadSpatialOperations, which reads the active document's connection.
            this.application = application;
            LoadSpatialOperations(settings);

        }

        /// <summary>
        /// The use of a global mask is user selected.
        /// </summary>
        public bool UseGlobalSpatialMask
        {
            // Always true; values assigned through the setter are discarded.
            get { return true; }
            set { }
        }

        /// <summary>
        /// Spatial operation used for the global mask
        /// </summary>
        public SpatialOperations SpatialOperation
        {
            get
            {
                // Every radio button carries its SpatialOperations value in Tag, set by
                // CreateRadioButton. The first checked button wins.
                foreach (object control in flowLayoutPanel.Controls)
                {
                    RadioButton button = control as RadioButton;
                    if (!ReferenceEquals(null, button) && button.Checked)
                    {
                        return (SpatialOperations)button.Tag;
                    }
                }
                // Reached only if no button is checked. Falls back to the same default the form
                // pre-selects.
                return SpatialOperations.SpatialOperations_EnvelopeIntersects;
            }
            set
            {
                foreach (object control in flowLayoutPanel.Controls)
                {
                    RadioButton button = control as RadioButton;
                    // A value with no matching button leaves the current selection unchanged.
                    if (!ReferenceEquals(null, button) && (SpatialOperations)button.Tag == value)
                    {
                        button.Checked = true;
                        break;
                    }
                }
            }
        }

        #region private helper methods

        /// <summary>Loads up Spatial operations list</summary>
        private void LoadSpatialOperations(MapSettings settings)
        {
            // Added first and pre-checked as the default. The service set never contains
            // EnvelopeIntersects, so it gets no second button.
            RadioButton rbStandard = CreateRadioButton(SpatialOperations.SpatialOperations_EnvelopeIntersects);
            rbStandard.Checked = true;
            flowLayoutPanel.Controls.Add(rbStandard);
            // The remaining buttons follow the enumeration order of the returned set.
            foreach (var item in AdvancedSettings.LoadSpatialOperations(application.Documents.Active.Connection))
            {
                var rb = CreateRadioButton(item);
                flowLayoutPanel.Controls.Add(rb);
            }

            this.UseGlobalSpatialMask = settings.UseGlobalSpatialMask;
            var so = settings.SpatialOperations;
            try
            {
                // Enum.Parse is case-sensitive and throws on a null, empty or unknown name; the
                // catch then keeps the pre-checked default. A known name that has no button also
                // keeps it.
                this.SpatialOperation = (SpatialOperations)Enum.Parse(typeof(SpatialOperations), so);
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch (System.Exception)
            {
                // ignored
            }
            // ReSharper restore EmptyGeneralCatchClause

        }

        /// <summary>Creates the radio button.</summary>
        /// <param name="spatialOperations">The spatial operations.</param>
        private RadioButton CreateRadioButton(SpatialOperations spatialOperations)
        {
            string name = spatialOperations.ToString();
            var rb = new RadioButton
                         {
                             Name = name,
                             Tag = spatialOperations,
                             Text = GetSpatialButtonText(name),
                             Checked = false,
                             Width = 250
                         };
            return rb;
        }

        /// <summary>
        /// Returns the Localized string from the Resource file if there is one defined, 
        /// otherwise the part of the operation name after its first '_'
        /// (the whole name if it has none).
        /// </summary>
        /// <param name="operationName">The name of the spatial operation.</param>
        /// <returns>Localized or simply operation name</returns>
        private string GetSpatialButtonText(string operationName)
        {
            string ret = Resources.ResourceManager.GetString(operationName, Resources.Culture);
            // IndexOf returns -1 when there is no '_', so Substring(0) yields the whole name.
            // "SpatialOperations_Within" gives "Within".
            return ret ?? operationName.Substring(operationName.IndexOf('_') + 1);
        }

        #endregion private helper methods

        private void btnHelp_Click(object sender, EventArgs e)
        {
            application.ShowHelp(Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.Help_GGAdvancedSettingsForm);
        }

        private readonly Autodesk.Map.IM.Forms.Application application;
        private Autodesk.Map.IM.Collections.Generic.HashMap<System.Windows.Forms.Control, SpatialOperations> controlToSpatialOperation = new Autodesk.Map.IM.Collections.Generic.HashMap<System.Windows.Forms.Control, SpatialOperations>();
    }
}
