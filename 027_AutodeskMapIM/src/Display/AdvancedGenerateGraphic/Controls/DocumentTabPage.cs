using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Map;
using JetBrains.Annotations;
using Document = Autodesk.Map.IM.Data.Sys.Document;

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Controls
{
    /// <summary>
    /// Summary description for DocumentTabPage.
    /// </summary>
    public class DocumentTabPage : TabPage
    {
        /// <summary>
        /// Easy to use for the designer only
        /// </summary>
        public DocumentTabPage()
        {
            // Only the designer layout is built here; PostInstantiationInit is never called, and
            // Document and CallingPlugin stay null.
            geographicalSelectionControl = new GeographicalSelectionControl();
            
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedGenerateGraphic.Controls.DocumentTabPage"/> class.
        /// </summary>
        /// <param name="caller">The caller.</param>
        /// <param name="tabHeading">The tab heading.</param>
        /// <param name="topobaseApplication">The topobase application.</param>
        /// <param name="document">The document.</param>
        /// <param name="settings">The settings.</param>
        public DocumentTabPage(MapPlugIn caller, string tabHeading, Autodesk.Map.IM.Forms.Application topobaseApplication, Document document, MapSettings settings)
            : base(tabHeading)
        {
            // InitializeComponent must run first, because it creates the selection control that
            // PostInstantiationInit is then called on.
            InitializeComponent();
            this.caller = caller;
            this.document = document;
            // Runs after caller and document are stored, so the control is handed a page whose
            // Document and CallingPlugin are already set.
            geographicalSelectionControl.PostInstantiationInit(this, topobaseApplication, this.document, settings);
        }


        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base call also disposes the child controls, including the selection control.
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Assigned only by the full constructor and never changed afterwards.
        /// </summary>
        private readonly Document document;
        private readonly MapPlugIn caller;
        private GeographicalSelectionControl geographicalSelectionControl;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentTabPage));
            this.SuspendLayout();
            //
            // geographicalSelectionControl
            //
            this.geographicalSelectionControl = new Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Controls.GeographicalSelectionControl();
            resources.ApplyResources(this.geographicalSelectionControl, "geographicalSelectionControl");
            this.geographicalSelectionControl.MinimumSize = new System.Drawing.Size(495, 300);
            this.geographicalSelectionControl.Name = "geographicalSelectionControl";
            this.Controls.Add(this.geographicalSelectionControl);
            //
            // DocumentTabPageControl
            //
            this.MinimumSize = new System.Drawing.Size(501, 300);
            this.Name = "DocumentTabPageControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Use for the designer only
        /// </summary>
        [Browsable(false)]
        public GeographicalSelectionControl EmbeddedControl
        {
            get
            {
                return geographicalSelectionControl;
            }
        }

        /// <summary>
        /// Return null
        /// </summary>
        [Browsable(false)]
        [CanBeNull]
        [Obsolete("Use Document", true)]
        public DocumentView DocumentView 
        {
            // Always null. The error-level Obsolete attribute makes any compiled reference to this
            // property fail.
            get { return null; }
        }

        /// <summary>
        /// Gets the document for which this advanced page was created.
        /// </summary>
        [Browsable(false)]
        public Document Document 
        {
            get { return document; }
        }

        [Browsable(false)]
        internal MapPlugIn CallingPlugin 
        {
            get { return caller; }
        }
    }
}
