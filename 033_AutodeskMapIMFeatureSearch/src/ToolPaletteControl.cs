/*
 * Palette content that hosts a FeatureSearchControl for one document and zooms that document's map
 * to the geometry the user picks. When the picked geometry lies outside the drawing extents, the
 * user is asked whether to generate graphics, and if so TBGENERATEGRAPHIC is sent to AutoCAD.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows;
using Autodesk.Map.IM.ExceptionDialog;
using Autodesk.Map.IM.FeatureSearch.Properties;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Util.Support;
using Document=Autodesk.Map.IM.Forms.Document;

namespace Autodesk.Map.IM.FeatureSearch
{
    public class ToolPaletteControl : UserControl
    {
        private Document document;
        private IContainer components;
        private FeatureSearchControl pfControl;

        public ToolPaletteControl()
        {
            InitializeComponent();
        }

        public Document Document 
        { 
            get
            {
                return document;
            }
            set
            {
                document = value;
                // The search control follows the document: it gets the document's connection and
                // the application bin folder, or null and an empty path when the document is null.
                pfControl.Connection = value != null ? value.Connection : null;
                // Plug-in searches load their assemblies from the application's folder.
                pfControl.WorkingDirectory = value != null ? value.Application.BinDirectory : "";
            }
        }

        private void pfControl_GeometryCanged(object sender, EventArgs e)
        {
            try
            {
                Geometry geom = pfControl.SelectedGeometry;
                if (geom == null || Document == null)
                {
                    return;
                }
                // A point zooms onto itself. Other geometry zooms to its bounds, for example MinX
                // 0, MinY 0, MaxX 10, MaxY 4 zooms from (0,0) to (10,4), and the CenterPoint of
                // those bounds is checked against the extents.
                Point p = geom as Point;
                if (p != null)
                {
                    Document.Map.ZoomGoTo(p, p);
                }
                else
                {
                    BoundingCube bc = geom.Bounds;
                    p = bc.CenterPoint;
                    Document.Map.ZoomGoTo(new Point(bc.MinX, bc.MinY), new Point(bc.MaxX, bc.MaxY));
                }

                // check if Point lies whitin map Extends
                if (LiesWithinMapExtends(p))
                {
                    return;
                }

                // Declining leaves the map as zoomed. Accepting queues TBGENERATEGRAPHIC on the
                // active AutoCAD drawing, and the command runs after this handler returns.
                if (Document.Map.GetYesNo(Resources.GenerateGraphicQuestion))
                {
                    Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    if (doc != null)
                    {
                        doc.SendStringToExecute("TBGENERATEGRAPHIC _c", false, true, true);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is shown in the exception dialog instead of leaving the event
                // handler.
                ExceptionDialog.Dialog.ShowExceptionDialog(ex, true, false);
            }
        }

        /// <summary>
        /// With no drawing extents the point counts as inside, so no graphic generation is offered.
        /// </summary>
        private bool LiesWithinMapExtends(Point centerPoint)
        {
            var drawingExtrem = Document.Map.DrawingExtrems;
            if (drawingExtrem != null)
            {
                var boundingCube = drawingExtrem.Bounds;
                return boundingCube.LiesWithin(centerPoint.X, centerPoint.Y);
            }
            return true;
        }

        #region IDisposable
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            pfControl = new FeatureSearchControl();

            this.SuspendLayout();

            pfControl.Connection = null;
            pfControl.Dock = System.Windows.Forms.DockStyle.Fill;
            pfControl.Location = new System.Drawing.Point(0, 0);
            pfControl.Name = "pfControl";
            pfControl.SelectedGeometry = null;
            pfControl.SelectedViewport = null;
            pfControl.Size = new System.Drawing.Size(248, 228);
            pfControl.TabIndex = 2;
            pfControl.WorkingDirectory = "";
            pfControl.GeometryCanged += new System.EventHandler(this.pfControl_GeometryCanged);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.Controls.Add(pfControl);
            this.Name = "ToolPaletteControl";
            this.Size = new System.Drawing.Size(248, 228);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
