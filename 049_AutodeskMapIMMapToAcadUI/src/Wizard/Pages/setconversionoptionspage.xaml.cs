/*
 * Lets the user set the map area and scale for a DWG export. InitUI seeds
 * DataObject.ExportedEnvelope from the current AutoCAD view and clips it against the current map's
 * extent. Each define button hides the wizard window and asks the user in the drawing editor for a
 * point, a polygon, a selected entity or a two-corner window. It turns that input into an envelope
 * on DataObject, then shows the window again in a finally block. Exceptions in these handlers are
 * caught and dropped, so a failed pick leaves no error on screen.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Interop;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Gis.Map.Platform.Utils;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.ImageResources.Desktop;
using Autodesk.Map.IM.MapToAcad.UI.Properties;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.MapToAcad.UI.Wizard.Pages
{

	public partial class SetConversionOptionsPage : TBExporterBasePage
	{
        /// <summary>
        /// Size in drawing units given to a point pick, which has no extent of its own; a point at
        /// (10,20) becomes the envelope (10,20)-(410,520).
        /// </summary>
        private const int defaultWidth = 400;
        private const int defaultHeight = 500;

		#region " Overrides "

      
		/// <summary>
		/// Only the template file path is checked here, and it can add only errors; this page never
		/// adds warnings.
		/// </summary>
		protected override void OnValidateSemanticalErrorsAndWarnings(ref IList<string> validationErrors, ref IList<string> validationWarnings)
        {

            DataObject.VerifyDwtFilePath(ref validationErrors);           
        }

		/// <summary>
		/// Reaching this page opens the link to the final export page.
		/// </summary>
		protected override void UpdateNavigationLinks()
		{
            Controller.EnableLink(typeof(ExportDwgPage).Name);
		}

		/// <summary>
		/// The modifier check uses Equals, so it matches only when Alt alone is held; Alt+Shift+C
		/// does not move focus.
		/// </summary>
		protected override void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Alt+C moves focus to the template box. The event is only marked handled when focus
			// actually moves.
			if (e.KeyboardDevice.Modifiers.Equals(ModifierKeys.Alt) && (e.Key.Equals(Key.C) || e.SystemKey.Equals(Key.C)))
			{
				// Change focus to template
                if(dwtSingleFileSelection.FocusToTextBox())
				    e.Handled = true;
			}

			// The base handler runs whether or not focus moved, after the Handled flag has been
			// set.
			base.OnKeyDown(e);
		}
		
		/// <summary>
		/// 	Brings up the setup template topic in the help file.
		/// </summary>
		private void SetUpTemplateHyperlinkClicked(object sender, RoutedEventArgs e)
		{
			// The help topic is named by its file name within the help file.
			string topic = "setting_up_a_conversion_template.htm";
			ApplicationDesktop.ShowHelp(topic);
		}

		#endregion

		public override void InitUI()
		{
			// The base setup runs first, then the page-specific controls and envelope are set.
			base.InitUI();

            imgPreviewScale.Source = WPFIcons.ZoomInSelected16;
            btnPreviewScale.ToolTip = Properties.Resources.ZoomToScaleToolTip;
			// Each time the page is initialised, graphic selection is turned off and its controls
			// are disabled, whatever was chosen on an earlier visit.
			DataObject.ExportWithSelection = false; 
			EnableGraphicSelection(DataObject.ExportWithSelection);

            // get current viewport
            DataObject.ExportedEnvelope = GetCurrentViewport();      
            
            // Get current map scale and extent
            AcMapMap map = AcMapMap.GetCurrentMap();
            // With no current map, the scale is left as it was and the envelope stays exactly the
            // viewport.
            if (map != null)
            {
                MgEnvelope mapExtent = null;
                // If the map call throws an MgException, mapExtent stays null and the clipping
                // below is skipped; MapScale keeps any value set before the throw.
                try
                {
                    DataObject.MapScale  = map.GetViewScale();
                    mapExtent = map.GetMapExtent();
                }
                catch (MgException)
                {
                }
                if(mapExtent !=null && mapExtent.UpperRightCoordinate !=null 
                    && mapExtent.LowerLeftCoordinate !=null)
                {
                    // The code treats Easting/Northing as the upper-right corner, so subtracting
                    // Width/Height gives the lower-left; easting 1000 with width 400 gives a left
                    // edge of 600.
                    double VpLLX = DataObject.ExportedEnvelope.Easting - DataObject.ExportedEnvelope.Width;
                    double VpLLY = DataObject.ExportedEnvelope.Northing - DataObject.ExportedEnvelope.Height;
                    // Each edge of the view that lies outside the map extent is pulled in; with
                    // map upper-right X 900 and easting 1000, easting becomes 900.
                    if(mapExtent.UpperRightCoordinate.X < DataObject.ExportedEnvelope.Easting)
                        DataObject.ExportedEnvelope.Easting = mapExtent.UpperRightCoordinate.X;
                    if(mapExtent.UpperRightCoordinate.Y < DataObject.ExportedEnvelope.Northing)
                        DataObject.ExportedEnvelope.Northing = mapExtent.UpperRightCoordinate.Y;
                    // When the map's left or bottom edge lies inside the view, the width or height
                    // is replaced with the whole map extent's width or height.
                    if(mapExtent.LowerLeftCoordinate.X > VpLLX)
                        DataObject.ExportedEnvelope.Width = mapExtent.Width;
                    if(mapExtent.LowerLeftCoordinate.Y > VpLLY)
                        DataObject.ExportedEnvelope.Height = mapExtent.Height;
                }
            }
		}


  
        /// <summary>
        /// Hides the wizard window so the user can click a point in the drawing; GetEnvelope turns
        /// the point into a default-sized box from that corner.
        /// </summary>
        private void btnDefinePoint_Click(object sender, RoutedEventArgs e)
        {
            Window parent = null;
            try
            {
                parent = GetParentWindow(this);
                // If no parent window is found, this throws, the catch drops it, and no pick is
                // made.
                parent.Hide();
                MgGeometry geometry = DigitizeGeometry(Properties.Resources.DefinePointSelectionPrompt, 
                                AcMapEditingService.MapActionTypes.Point);
                // GetEnvelope returns null for a cancelled or failed pick, and that null is stored
                // here.
                DataObject.ExportedEnvelope = GetEnvelope(geometry);                
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // The window is shown again on every path, including cancel and exception.
                if (parent != null)
                    parent.Show();
            }
        }
        /// <summary>
        /// Same flow as the point button, but the envelope is the bounding box of the digitized
        /// polygon's outer ring.
        /// </summary>
        private void btnDefinePolygon_Click(object sender, RoutedEventArgs e)
        {
            Window parent = null;
            try
            {
                parent = GetParentWindow(this);
                parent.Hide();
                MgGeometry geometry = DigitizeGeometry(Properties.Resources.DefinePolygonSelectionPrompt, 
                        AcMapEditingService.MapActionTypes.Polygon);
                DataObject.ExportedEnvelope = GetEnvelope(geometry);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (parent != null)
                    parent.Show();
            }
        }

        /// <summary>
        /// Lets the user pick one drawing entity; the envelope comes from the geometry of the
        /// feature behind it.
        /// </summary>
        private void btnDefineGeometry_Click(object sender, RoutedEventArgs e)
        {
            Window parent = null;
            try
            {

                parent = GetParentWindow(this);
                // The interaction scope is disposed when the using block ends, before the finally
                // block shows the window again.
                using (Autodesk.Gis.Map.Platform.Utils.Util.AcadEditor.StartUserInteraction(parent))
                {
                    parent.Hide();
                    PromptSelectionOptions pso = new PromptSelectionOptions();
                    pso.MessageForAdding = Properties.Resources.DefineGeometrySelectionPrompt;
                    // SingleOnly ends the prompt after one pick, so only one entity is taken.
                    pso.SingleOnly = true;
                    pso.PrepareOptionalDetails = false;
                    PromptSelectionResult psr = Autodesk.Gis.Map.Platform.Utils.Util.AcadEditor.GetSelection(pso);
                    if (psr.Status == PromptStatus.OK)
                    {
                        SelectionSet entities = psr.Value;

                        AcMapSelection selection = AcMapFeatureEntityService.GetSelection(entities) as AcMapSelection;
                        // Each layer in the selection is read, and every layer with a feature
                        // overwrites the envelope, so the last such layer wins.
                        foreach (MgLayerBase layer in selection.GetLayers()) 
                        {
                            MgFeatureReader featureReader = selection.GetSelectedFeatures(layer, layer.FeatureClassName, false);
                            string geomName = layer.GetFeatureGeometryName();
                            // Only the first selected feature of each layer is used.
                            if (featureReader.ReadNext())
                            {
                                MgAgfReaderWriter agfRW = new MgAgfReaderWriter();
                                MgByteReader bytes = featureReader.GetGeometry(geomName);
                                MgGeometry geometry = agfRW.Read(bytes);
                                MgEnvelope env = geometry.Envelope();
                                if (env != null)
                                {
                                    double LLX = env.LowerLeftCoordinate.X;
                                    double LLY = env.LowerLeftCoordinate.Y;
                                    double URX = env.UpperRightCoordinate.X;
                                    double URY = env.UpperRightCoordinate.Y;
                                    // A point has no extent, so give it a default size
                                    if (geometry.GeometryType == MgGeometryType.Point)
                                    {
                                        URX += defaultWidth;
                                        URY += defaultHeight;
                                    }
                                    DataObject.ExportedEnvelope =  
                                            new TBExporterDataObject.Envelope(LLX, LLY, URX, URY);
                                }
                                // These dispose calls run only when a feature was read; the
                                // feature reader itself is not disposed here.
                                agfRW.Dispose();                                
                                bytes.Dispose();
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (parent != null)
                    parent.Show();
            }
        }

        /// <summary>
        /// Asks for two opposite corners of a window and stores their bounding box as the envelope.
        /// </summary>
        private void btnDefineWindow_Click(object sender, RoutedEventArgs e)
        {

            PromptPointOptions ppo =
                    new PromptPointOptions(Properties.Resources.DefineWindowSelectionPrompt);

            // AllowNone lets the user press Enter at the first prompt. The status check below then
            // returns without changing the envelope.
            ppo.AllowNone = true;
            Window parent = null;
            try
            {
                parent = GetParentWindow(this);
                using (Autodesk.Gis.Map.Platform.Utils.Util.AcadEditor.StartUserInteraction(parent))
                {

                    parent.Hide();
                    PromptPointResult ppr = Autodesk.Gis.Map.Platform.Utils.Util.AcadEditor.GetPoint(ppo);
                    // An early return still runs the finally block, so the window is shown again.
                    if (ppr.Status != PromptStatus.OK)
                        return;

                    PromptPointResult pr2 =
                        Autodesk.Gis.Map.Platform.Utils.Util.AcadEditor.GetCorner(Properties.Resources.DefineWindowSelectionPrompt, ppr.Value);
                    if (pr2.Status != PromptStatus.OK)
                        return;

                    // Min starts at MaxValue and max at MinValue, so the first point sets all
                    // four; corners (5,8) and (2,10) give (2,8)-(5,10), in whatever order they
                    // were picked.
                    double minX = double.MaxValue;
                    double minY = double.MaxValue;
                    double maxX = double.MinValue;
                    double maxY = double.MinValue;

                    foreach (Point3d p in new Point3d[] { ppr.Value, pr2.Value })
                    {
                        double x = p.X;
                        double y = p.Y;

                        // A NaN or infinite coordinate leaves the method without changing the
                        // envelope.
                        if (double.IsNaN(x) || double.IsInfinity(x) || double.IsNaN(y) || double.IsInfinity(y))
                            return;

                        if (x < minX)
                            minX = x;

                        if (x > maxX)
                            maxX = x;

                        if (y < minY)
                            minY = y;

                        if (y > maxY)
                            maxY = y;
                    }
                    DataObject.ExportedEnvelope = new TBExporterDataObject.Envelope(minX, minY, maxX, maxY);
                }

            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (parent != null)
                    parent.Show();
            }
        }

        /// <summary>
        /// Applies DataObject.MapScale to the current map's view so the user can preview it;
        /// nothing happens without a current map.
        /// </summary>
        private void btnPreviewScale_Click(object sender, RoutedEventArgs e)
        {
            AcMapMap map = AcMapMap.GetCurrentMap();
            if (map != null)
            {
                map.SetViewScale(DataObject.MapScale);
            }

        }

        /// <summary>
        /// Returns the first non-null geometry property in the collection, read from its AGF bytes,
        /// or null if there is none.
        /// </summary>
        private MgGeometry GetGeometry(MgPropertyCollection properties)
        {
            MgGeometry geom = null;
            foreach (MgProperty prop in properties)
            {
                // Null nullable properties are skipped before their type is checked.
                if (prop is MgNullableProperty && ((MgNullableProperty)prop).IsNull())
                    continue;

                // get the name of the property
                string name = prop.GetName();
                switch (prop.GetPropertyType())
                {
                    case MgPropertyType.Geometry:
                        MgGeometryProperty geomProp = (MgGeometryProperty)prop;
                        MgByteReader bytes = geomProp.GetValue();
                        MgAgfReaderWriter agfRW = new MgAgfReaderWriter();
                        geom = agfRW.Read(bytes);
                        return geom;
                }
            }
            return geom;
        }

        /// <summary>
        /// Runs the map editing service's digitize prompt for the given geometry type. It returns
        /// the captured geometry, or null if the prompt did not end with OK.
        /// </summary>
        private MgGeometry DigitizeGeometry(string prompt, AcMapEditingService.MapActionTypes geomType)
        {
            MgGeometry retGeom = null;

            AcMapEditingService edSvc = AcMapEditingService.GetInstance();
            AcMapFeatureAcquisitionOptions options = new AcMapFeatureAcquisitionOptions();
            // Z values and polygon inner rings are turned off for the captured geometry.
            options.SetHasZ(false);
            options.SetAllowArcs(options.GetAllowArcs());
            options.AllowPolygonInnerRings = false; // no inner rings
            AcMapEditingService.DigitizeReturnCodes sRet;
            // The acquire calls fill this collection with the captured feature's properties, and
            // GetGeometry reads the geometry from it.
            MgPropertyCollection entityProperties = new MgPropertyCollection();
            switch (geomType)
            {
                case AcMapEditingService.MapActionTypes.Point:
                    sRet = (AcMapEditingService.DigitizeReturnCodes) 
                              edSvc.AcquirePoint(layer: null, 
                              properties: entityProperties, lead: prompt, 
                              options: options);
                    break;
                case AcMapEditingService.MapActionTypes.Polygon:
                    sRet = (AcMapEditingService.DigitizeReturnCodes) 
                              edSvc.AcquirePolygon(layer: null, 
                              properties: entityProperties, lead: prompt, 
                              options: options);
                    break;
                case AcMapEditingService.MapActionTypes.Curve:
                    sRet = (AcMapEditingService.DigitizeReturnCodes) 
                              edSvc.AcquireLineString(layer: null, 
                              properties: entityProperties, lead: prompt, 
                              options: options);
                    break;
                // Any other action type counts as an error, so the method returns null.
                default:
                    sRet = AcMapEditingService.DigitizeReturnCodes.Error;
                    break;
            }
            if(sRet  ==  AcMapEditingService.DigitizeReturnCodes.OK)
                retGeom = GetGeometry(entityProperties);

            return retGeom;
        }

        /// <summary>
        /// Builds the export envelope from a point or polygon; any other geometry type, a null
        /// geometry or an empty exterior ring gives null.
        /// </summary>
        private TBExporterDataObject.Envelope GetEnvelope(MgGeometry geometry)
        {
            TBExporterDataObject.Envelope retVal = null;
            if(geometry == null)
                return null;
            switch (geometry.GeometryType)
            {
                case MgGeometryType.Point:
                        MgPoint pt = (MgPoint) geometry;
                        MgCoordinate mgc = pt.GetCoordinate();
                        retVal = new TBExporterDataObject.Envelope(mgc.X, mgc.Y,
                                mgc.X + defaultWidth, mgc.Y + defaultHeight);
                        break;

                case MgGeometryType.Polygon:
                        MgPolygon poly = (MgPolygon) geometry;
                        // Only the exterior ring is read; with inner rings turned off in
                        // DigitizeGeometry, the outer ring bounds the whole polygon.
                        MgLinearRing outer = poly.ExteriorRing;
                
                        // Coordinates
                        MgCoordinateIterator it = outer.GetCoordinates();
                        // The first coordinate seeds min and max. The do-while then reads it again
                        // before moving on, and that extra read changes nothing.
                        if (it.MoveNext())
                        {
                            MgCoordinate pnt = it.GetCurrent();
                            double min_x = pnt.X;
                            double min_y = pnt.Y;
                            double max_x = pnt.X;
                            double max_y = pnt.Y;
                            do
                            {
                                pnt = it.GetCurrent();
                                if (pnt.X > max_x)
                                    max_x = pnt.X;
                                if (pnt.Y > max_y)
                                    max_y = pnt.Y;
                                if (pnt.X < min_x)
                                    min_x = pnt.X;
                                if (pnt.Y < min_y)
                                    min_y = pnt.Y;
                            } while (it.MoveNext());
                            retVal = new TBExporterDataObject.Envelope(min_x, min_y, max_x, max_y);
                        }
                        break;
            }
            return retVal;
        }

        /// <summary>
        /// Lets through only text input whose characters are all numbers. Char.IsNumber also
        /// accepts numeric characters from other scripts and forms such as fractions.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The text may hold several characters at once, so each one is checked.
            bool allDigits = true;
            // An empty string leaves allDigits true, so the input is not blocked.
            foreach (char c in e.Text)
                allDigits &= Char.IsNumber(c);

            if (allDigits)
            {
                e.Handled = false;    
            }
            else
            {
                // Marking the event handled stops the text from reaching the text box.
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }

        private void chkEnableSelection_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox's IsChecked is cast straight to bool, so this assumes it is never in
            // the third (null) state.
            EnableGraphicSelection((bool)chkEnableSelection.IsChecked);
        }

        /// <summary>
        /// Turns every child of the graphic selection grid on or off together.
        /// </summary>
        private void EnableGraphicSelection(bool bEnable)
        {
            foreach(UIElement elem in gridGraphicallySelection.Children)
                elem.IsEnabled= bEnable;
        }

        /// <summary>
        /// Works out the current AutoCAD view in drawing units. VIEWCTR gives the centre and
        /// VIEWSIZE the height, and the width comes from the SCREENSIZE pixel aspect ratio.
        /// </summary>
        private TBExporterDataObject.Envelope GetCurrentViewport()
        {
            Autodesk.AutoCAD.Geometry.Point3d VpCenter = (Autodesk.AutoCAD.Geometry.Point3d)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("VIEWCTR");
            double VpHeight = (double)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("VIEWSIZE");
            Point2d VpSize = (Point2d)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("SCREENSIZE");
            double VpWidth = VpSize.X;
            double VpHeightPixels = VpSize.Y;
            // With a zero pixel height the ratio falls back to 1, so the view is treated as
            // square. With 1600x800 pixels and VIEWSIZE 100, the width is 200.
            double HWRatio = VpHeightPixels != 0 ? VpWidth / VpHeightPixels : 1;
            double VpWidth2 = VpHeight * HWRatio;

            // The centre is offset by half the width and height; centre (50,50) with width 200 and
            // height 100 gives (-50,0)-(150,100).
            TBExporterDataObject.Envelope retVp = 
                new TBExporterDataObject.Envelope(VpCenter.X - (VpWidth2 / 2), VpCenter.Y - (VpHeight / 2),
                                    VpCenter.X + (VpWidth2 / 2), VpCenter.Y + (VpHeight / 2));
            return retVp;
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time until it reaches a Window. It returns null
        /// if the tree ends first.
        /// </summary>
        private static Window GetParentWindow(DependencyObject child)
        {
            DependencyObject parentDependencyObject = System.Windows.Media.VisualTreeHelper.GetParent(child);

            if (parentDependencyObject == null)
            {
                return null;
            }

            Window parent = parentDependencyObject as Window;

            if (parent != null)
            {
                return parent;
            }
            else
            {
                return GetParentWindow(parentDependencyObject);
            }
        }
    }
}
