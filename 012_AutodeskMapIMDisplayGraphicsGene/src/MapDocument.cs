using System;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Windows;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;
using Autodesk.Gis.Map.Platform;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
  /// <summary>
  /// Wraps one AutoCAD drawing that shows a display model map. Position and size are kept as
  /// percentages of the MDI client area, snapped to a 5% grid. Both constructors end in
  /// InitMapDocument, so every instance is subscribed to LayerRemoved and registered with the
  /// dropped-layer file manager until UnHookEvents or Dispose runs.
  /// </summary>
  internal class MapDocument : IMapDocument
  {
    IGraphicsGenerator graphicsGenerator;
    IDisplayModelMap displayModelMap;
    HashMap<IDisplayModelMapLayer, IMapDocumentLayer> layerHashMap;
    const int m_roundingAccuracy = 0;
    /// <summary>
    /// Step in percent for snapping left, top, width and height; with rounding accuracy 0, each
    /// value becomes a whole multiple of this step.
    /// </summary>
    const double m_virtualDockingGrid=5.0F;
    /// <summary>
    /// Pixels taken off the width when the window reaches the right edge, i.e. left plus width
    /// equals exactly 100.
    /// </summary>
    const int m_horizontalPixelNudge = 3;
    /// <summary>
    /// Pixels taken off the height when the window reaches the bottom edge, i.e. top plus height
    /// equals exactly 100.
    /// </summary>
    const int m_verticalPixelNudge = 2;
    string workspaceName;
    IDictionary<String, String> jobIds;
    double left;
    double top;
    double width;
    double height;
    WindowStatusTypeWindowState windowState;
    AcMapMap associatedMap;
    
    Autodesk.AutoCAD.ApplicationServices.Document autoCadDocument;
    bool isLayerRemovedEventAttached;

    /// <summary>
    /// Stays an empty rectangle in the first constructor until SetPosition or SetSize supplies one;
    /// the Left, Top, Width and Height getters divide by its width or height.
    /// </summary>
    Rectangle mdiClientWindowRectangle;

    #region Construction

    /// <summary>
    /// Opens a new drawing from the generator's template and fills the geometry from the stored
    /// window status, not from the actual window.
    /// </summary>
    public MapDocument(
      IGraphicsGenerator graphicsGenerator,
      IDisplayModelMap displayModelMap,
      string workspace
      )
    {
      if( graphicsGenerator == null )
      {
        throw new ArgumentNullException( "graphicsGenerator" );
      }

      if( displayModelMap == null )
      {
        throw new ArgumentNullException( "displayModelMap" );
      }

      try
      {
        this.graphicsGenerator = graphicsGenerator;
        this.autoCadDocument = graphicsGenerator.GetTemplateAcadDocument();
      }
      catch( System.Runtime.InteropServices.COMException e )
      {
        // Only this one COM error code gets a single retry; if the retry throws, that exception
        // propagates. Any other COM error is rethrown unchanged.
        if ( e.ErrorCode == (int)-2145386445 )
        { // This error is raised when AutoCAD complains about reentrancies
          // In order to circumvent this behavior, we retry by issuing the call once again.
          this.autoCadDocument = graphicsGenerator.GetTemplateAcadDocument();
        }
        else
        {
          throw;
        }
      }
      catch( AccessViolationException e )
      {
        // Wraps an access violation from opening the drawing in the module's own exception type.
        throw new GraphicsGenerationException( Resources.ExceptionOpenAutoCADDocumentFailed, e );
      }	

      // Add user data to the autoCad document with Map and Map Map names.
      AddUserDataToAutoCadDocument( this.autoCadDocument, displayModelMap.DisplayModel.Definition.Name, displayModelMap.Definition.Name );

      // Get associated Map object.
      this.associatedMap = CurrentMap.Get( this.autoCadDocument );

      this.displayModelMap = displayModelMap;
      this.workspaceName = workspace;

      // A map definition without window status is given the default one here, so the definition is
      // modified as a side effect of construction.
      if (this.displayModelMap.Definition.WindowStatus == null)
      {
        this.displayModelMap.Definition.WindowStatus = DefaultDisplayModelCreator.DefaultWindowStatus;
      }

      this.left = this.displayModelMap.Definition.WindowStatus.Left;
      this.top = this.displayModelMap.Definition.WindowStatus.Top;
      this.width = this.displayModelMap.Definition.WindowStatus.Width;
      this.height = this.displayModelMap.Definition.WindowStatus.Height;
      this.windowState = this.displayModelMap.Definition.WindowStatus.WindowState;
      // Left empty, so reading the Left, Top, Width or Height properties before SetPosition or
      // SetSize divides by zero.
      this.mdiClientWindowRectangle = new Rectangle();

      // Init members
      this.InitMapDocument();
      
    }

    /// <summary>
    /// Instantiates a <see cref="MapDocument"/>.
    /// </summary>
    /// <param name="graphicsGenerator">The <see cref="GraphicsGenerator"/> that was used to generate the <see cref="Graphics"/>.</param>
    /// <param name="acadDocument">The drawing that was created as part of <see cref="Graphics"/>.</param>
    /// <param name="displayModelMap">The <see cref="IDisplayModelMap"/> that was used to generate the <see cref="Graphics"/>.</param>
    /// <param name="activeMap">The <see cref="AcMapMap"/> associated with the <see cref="MapDocument"/>.</param>
    /// <param name="mdiClientWindowRectangle">The MDI window placeholder area where AutoCAD documents are to be managed.</param>
    /// <param name="workspace">Name of the Topobase Client workspace.</param>
    /// <param name="resizeDmMapToDocument">If set to a value other than false, the Window Status (size and position) of the Display Model Map 
    /// object will be resized to the size and position of the AutoCAD document.</param>
    public MapDocument(
      IGraphicsGenerator graphicsGenerator,
      Autodesk.AutoCAD.ApplicationServices.Document acadDocument,
      IDisplayModelMap displayModelMap,
      AcMapMap activeMap,
      Rectangle mdiClientWindowRectangle,
      string workspace,
      bool resizeDmMapToDocument)
    {
      if (graphicsGenerator == null)
      {
        throw new ArgumentNullException("graphicsGenerator");
      }

      if (acadDocument == null)
      {
        throw new ArgumentNullException("acadDocument");
      }

      if (displayModelMap == null)
      {
        throw new ArgumentNullException("displayModelMap");
      }

      this.graphicsGenerator = graphicsGenerator;
      this.autoCadDocument = acadDocument;

      // Add user data to the autoCad document with Map and Map Map names.
      this.AddUserDataToAutoCadDocument(this.autoCadDocument, displayModelMap.DisplayModel.Definition.Name, displayModelMap.Definition.Name);

      this.displayModelMap = displayModelMap;
      this.workspaceName = workspace;

      // Associate the MapDocument with an AcMapMap.
      this.associatedMap = activeMap;

      this.mdiClientWindowRectangle = mdiClientWindowRectangle;

      // Reads the existing window's device-independent geometry, truncated to whole units, and
      // turns it into grid-snapped percentages of the given MDI area.
      Point currentLocation = new Point((int)acadDocument.Window.DeviceIndependentLocation.X, (int)acadDocument.Window.DeviceIndependentLocation.Y);
      Size currentSize = new Size((int)acadDocument.Window.DeviceIndependentSize.Width, (int)acadDocument.Window.DeviceIndependentSize.Height);

      SetLeftValue(currentLocation, mdiClientWindowRectangle);
      SetTopValue(currentLocation, mdiClientWindowRectangle);
      SetWidthValue(currentSize, mdiClientWindowRectangle);
      SetHeightValue(currentSize, mdiClientWindowRectangle);
      // Window states outside these three leave windowState at its default value.
      switch (acadDocument.Window.WindowState)
      {
        case Window.State.Maximized:
          windowState = WindowStatusTypeWindowState.Maximized;
          break;
        case Window.State.Minimized:
          windowState = WindowStatusTypeWindowState.Minimized;
          break;
        case Window.State.Normal:
          windowState = WindowStatusTypeWindowState.Normal;
          break;
      }

      // resizeDmMapToDocument can be set to false to avoid the resize from modifying 
      // your XML.
      if (resizeDmMapToDocument)
      {
        // A new WindowStatusType is assigned rather than editing the existing one, so every field
        // is overwritten.
        this.displayModelMap.Definition.WindowStatus = new WindowStatusType();
        this.displayModelMap.Definition.WindowStatus.Left = left;
        this.displayModelMap.Definition.WindowStatus.Top = top;
        this.displayModelMap.Definition.WindowStatus.Width = width;
        this.displayModelMap.Definition.WindowStatus.Height = height;
        this.displayModelMap.Definition.WindowStatus.WindowState = windowState;
      }

      // Init members
      InitMapDocument();
    }

    #endregion

    #region Properties
    
    /// <summary>
    /// Gets the <see cref="IDisplayModel"/>.
    /// </summary>
    public IDisplayModel DisplayModel
    {
      get
      {
        return this.displayModelMap.DisplayModel;
      }
    }

    /// <summary>
    /// Gets the <see cref="IDisplayModelMap"/>.
    /// </summary>
    public IDisplayModelMap DisplayModelMap
    {
      get
      {
        return this.displayModelMap;
      }
    }

    /// <summary>
    /// Gets the <see cref="IDisplayModelMapLayer"/> instances.
    /// </summary>
    public IList<IDisplayModelMapLayer> DisplayModelMapLayers
    {
      get
      {
        return this.displayModelMap.Layers;
      }
    }

    /// <summary>
    /// Gets the workspace of the client.
    /// </summary>
    public string WorkspaceName
    {
      get
      {
        return this.workspaceName;
      }
    }

    /// <summary>
    /// Gets the jobIds for this document.
    /// </summary>
    public IDictionary<String, String> JobIds
    {
      get
      {
        return this.jobIds;
      }
    }

    /// <summary>
    /// Gets the left surface position.
    /// </summary>
    public double Left
    {
      // Recomputes left from the live window on every read, so the returned value tracks moves
      // made by the user rather than the last SetPosition value.
      get
      {
        Point location = new Point((int)autoCadDocument.Window.DeviceIndependentLocation.X, (int)autoCadDocument.Window.DeviceIndependentLocation.Y);
        this.SetLeftValue(location, this.mdiClientWindowRectangle);
        return left;
      }
    }

    /// <summary>
    /// Gets the top surface position.
    /// </summary>
    public double Top
    {
      // Recomputes top from the live window on every read.
      get
      {
        Point location = new Point((int)autoCadDocument.Window.DeviceIndependentLocation.X, (int)autoCadDocument.Window.DeviceIndependentLocation.Y);
        this.SetTopValue(location, this.mdiClientWindowRectangle);
        return top;
      }
    }

    /// <summary>
    /// Gets the width of the surface.
    /// </summary>
    public double Width
    {
      // Recomputes width from the live window on every read.
      get
      {
        Size size = new Size((int)this.autoCadDocument.Window.DeviceIndependentSize.Width, (int)this.autoCadDocument.Window.DeviceIndependentSize.Height);
        this.SetWidthValue(size, this.mdiClientWindowRectangle);
        return width;
      }
    }

    /// <summary>
    /// Gets the height of the window.
    /// </summary>
    public double Height
    {
      // Recomputes height from the live window on every read.
      get
      {
        Size size = new Size((int)this.autoCadDocument.Window.DeviceIndependentSize.Width, (int)this.autoCadDocument.Window.DeviceIndependentSize.Height);
        this.SetHeightValue(size, this.mdiClientWindowRectangle);
        return height;
      }
    }

    /// <summary>
    /// Gets or sets the state of the <see cref="MapDocument"/>.
    /// </summary>
    public WindowStatusTypeWindowState WindowState
    {
      get
      {
        return this.windowState;
      }
      // Values other than the three listed are stored but not applied to the window.
      set
      {
        windowState = value;
        switch (windowState)
        {
          case WindowStatusTypeWindowState.Maximized:
            autoCadDocument.Window.WindowState = Window.State.Maximized;
            break;
          case WindowStatusTypeWindowState.Minimized:
            autoCadDocument.Window.WindowState = Window.State.Minimized;
            break;
          case WindowStatusTypeWindowState.Normal:
            autoCadDocument.Window.WindowState = Window.State.Normal;
            break;
        }
      }
    }

    #endregion

    #region Operations
    /// <summary>
    /// Sets the location top/left of the surface.
    /// Taking the client window work area(point(0, 0) to 100% client work area width/height)
    /// We return location value in %.
    /// </summary>
    /// <param name="left">The left surface position.</param>
    /// <param name="top">The top surface position.</param>
    /// <param name="mdiClientWindowRectangle">Adjustable placeholder area where AutoCAD documents created in the current session will be contained.</param>
    public void SetPosition(double left, double top, Rectangle mdiClientWindowRectangle)
    {

      // Stores the percentages exactly as given, without snapping. The window origin is computed
      // relative to the MDI area and offset by its location. Example: width 1000 and left 25
      // place the window 250 past the area's left edge.
      if (autoCadDocument != null)
      {
        this.left = left;
        this.top = top;
        // Taking the client window work area(point(0, 0) to 100% client work area width/height)
        // We return location value in %. 

        int leftPosition = mdiClientWindowRectangle.Location.X + (int)(mdiClientWindowRectangle.Width * left / 100);
        int topPosition = mdiClientWindowRectangle.Location.Y + (int)(mdiClientWindowRectangle.Height * top / 100);

        // Sets the AutoCAD window location.
        autoCadDocument.Window.DeviceIndependentLocation = new System.Windows.Point(leftPosition, topPosition);
        this.mdiClientWindowRectangle = mdiClientWindowRectangle;
      }
      else
      {
        throw new GraphicsGenerationException (Resources.ExceptionNoAssociatedAutoCADDocumentFound);
      }
    }

    /// <summary>
    /// Sets the size of the surface.
    /// Taking the client window work area(point(0, 0) to 100% client work area width/height)
    /// We return size value in %.
    /// </summary>
    /// <param name="width">Width in % of the surface.</param>
    /// <param name="height">Height in % of the surface.</param>
    /// <param name="mdiClientWindowRectangle">Adjustable placeholder area where AutoCAD documents created in the current session will be contained.</param>
    public void SetSize(double width, double height, Rectangle mdiClientWindowRectangle)
    {
      if (autoCadDocument != null)
      {
        this.width = width;
        this.height = height;
        // Taking the client window work area(point(0, 0) to 100% client work area width/height)
        // We return size value in %.
        int sizeWidth = (int)(mdiClientWindowRectangle.Width * width / 100);

        // Example: an area height of 800 and a height of 50 give 400 units.
        int sizeHeight = (int)(mdiClientWindowRectangle.Height * height / 100);

        // If the width is set to 100 %, take 3 pixels off the width to prevent a horizontal scroll bar.
        if (this.left + this.width == 100)
        {
          sizeWidth -= m_horizontalPixelNudge;
        }
        if (this.top + this.height == 100)
        { // When the document is repositioned, it should  be flush to the window.
          sizeHeight -= m_verticalPixelNudge;
        }
        // Sets the AutoCAD window size.
        autoCadDocument.Window.DeviceIndependentSize = new System.Windows.Size(sizeWidth, sizeHeight);
        this.mdiClientWindowRectangle = mdiClientWindowRectangle;
      }
      else
      {
        throw new GraphicsGenerationException(Resources.ExceptionNoAssociatedAutoCADDocumentFound);
      }
    }

    /// <summary>
    /// Activates the document depending on application context.
    /// </summary>
    /// <returns>TRUE if document activation was successful. Otherwise FALSE.</returns>
    public bool Activate()
    {
        // A disposed or missing drawing cannot be activated.
        if( autoCadDocument == null || autoCadDocument.IsDisposed )
        {
            return false;
        }

        // If the document is inactive, the DocumentManager is in application context and document activation is enabled...
        if (!autoCadDocument.IsActive && Application.DocumentManager.IsApplicationContext && Application.DocumentManager.DocumentActivationEnabled)
        {
            Application.DocumentManager.MdiActiveDocument = autoCadDocument; // Marks the document as MDI active document
        }

        if( !autoCadDocument.IsActive )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Closes the document.
    /// </summary>
    /// <param name="askForUserConfirmation"><see cref="true"/> if we should ask the user whether to save document changes before closing.</param>
    /// <returns><see cref="true"/> if closing the document succeeded, otherwise <see cref="false"/>.</returns>
    /// <exception cref="GraphicsGenerationException">If closing the AutoCAD document fails (in an expected manner).</exception>
    public bool Close(bool askForUserConfirmation)
    {
      // Returns true for an already closed or never opened drawing, so repeated Close calls are
      // harmless.
      if (null == autoCadDocument)
      {
        return true;
      }

      if (autoCadDocument.IsDisposed)
      {
        // Seems someone already closed it. Let's go ahead and set reference to null.
        autoCadDocument = null;
        return true;
      }

      if (askForUserConfirmation)
      {
        throw new NotImplementedException( "Closing AutoCAD files with user confirmation is not implemented yet." );
      }

      // Returns false, keeping the reference, when activation fails or when the editor is busy
      // outside application context.
      if (Activate())
      {
        if (autoCadDocument.Editor.IsQuiescent || Application.DocumentManager.IsApplicationContext )
        {
          // Can only close if the document in application context or is quiescent
          try
          {
              autoCadDocument.CloseAndDiscard();
          }
          catch (AccessViolationException e)
          {
            // If autoCADDocument fflled this exception, there's nothing we can do. Just report the exception.
            throw new GraphicsGenerationException(Resources.ExceptionClosingAutoCADDocument, e);
          }
          catch (System.Runtime.InteropServices.COMException e)
          {
            // If autoCADDocument filled this exception, there's nothing we can do. Just report the exception.
            throw new GraphicsGenerationException(Resources.ExceptionClosingAutoCADDocument, e);
          }

          // Cleared only after CloseAndDiscard succeeds, so a thrown close keeps the reference.
          autoCadDocument = null;
        }
      }

      if (autoCadDocument != null)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Get the jobId for a single Topobase Document const.
    /// </summary>
    /// <param name="tbDocument">The Name of the Topobase Document const</param>
    /// <returns>Returns a string containing the jobId of the tbDocument const.</returns>
    public string GetJobIdForDocument( string tbDocument )
    {
        // A null name throws NullReferenceException here. An unknown name returns an empty string,
        // not null.
        if (tbDocument.Length == 0)
        {
            throw new ArgumentException("The Topobase Document name cannot be empty.");
        }
        string jobId = "";
        bool success = jobIds.TryGetValue(tbDocument, out jobId);
        if (!success)
        {
            return "";
        }

        return jobId;
    }
    #endregion

    #region Implementation of IMapDocument

    /// <summary>
    /// The AcMapMap associated with the current MapDocument.
    /// </summary>
    public AcMapMap AssociatedMap
    {
        get { return this.associatedMap; }
    }

    /// <summary>
    /// The AutoCAD document associated with the MapDocument.
    /// </summary>
    public Autodesk.AutoCAD.ApplicationServices.Document AutoCadDocument
    {
        get { return this.autoCadDocument; }
    }

    /// <summary>
    /// The AutoCAD drawing name associated with the MapDocument.
    /// </summary>
    public String AutoCadDrawingName
    {
        get
        {
            if( autoCadDocument != null )
            {
                return this.autoCadDocument.Name;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Adds the specified MapDocumentLayer to the MapDocument.
    /// </summary>
    /// <param name="mapDocumentLayer">The MapDocumentLayer to the added to the MapDocument.</param>
    public void AddLayer(IMapDocumentLayer mapDocumentLayer)
    {
        if( mapDocumentLayer == null )
        {
            throw new ArgumentNullException( "mapDocumentLayer" );
        }

        // Keyed by the layer's display model map layer; whether a duplicate key throws depends on
        // HashMap.Add.
        this.layerHashMap.Add(mapDocumentLayer.DisplayModelMapLayer, mapDocumentLayer);
    }

    /// <summary>
    /// Gets the IMapDocumentLayer instance associated with the IDisplayModelMapLayer
    /// </summary>
    /// <param name="displayModelMapLayer">IDisplayModelMapLayer for which the IMapDocumentLayer instance is to be returned.</param>
    /// <returns>IMapDocumentLayer instance associated with the IDisplayModelMapLayer</returns>
    public IMapDocumentLayer GetAssociatedLayer(IDisplayModelMapLayer displayModelMapLayer)
    {
        if (displayModelMapLayer == null )
        {
            throw new ArgumentNullException("displayModelMapLayer");
        }

        IMapDocumentLayer layer = null;

        bool keyFound = this.layerHashMap.TryGetValue(displayModelMapLayer, out layer);

        if (!keyFound)
        {
            return null;
        }

        return layer;
    }

    /// <summary>
    /// AddUserDataToAutoCADDocument
    /// </summary>
    public void AddUserDataToAutoCADDocument()
    {
        AddUserDataToAutoCadDocument(this.AutoCadDocument, this.DisplayModel.Definition.Name, this.DisplayModelMap.Definition.Name);
    }

    /// <summary>
    /// Unhooks all events registered to.
    /// </summary>
    public void UnHookEvents()
    {
        // Unsubscribes with a new delegate built from the same method, which removes the handler
        // added in InitMapDocument.
        if (this.associatedMap != null && isLayerRemovedEventAttached)
        {
            this.associatedMap.LayerRemoved -= new LayerRemovedHandler(OnAcMapMapLayerRemoved);
        }

        // The dropped-layer listener is removed once per call; an ObjectDisposedException from a
        // manager already disposed is ignored.
        try
        {
            DroppedLayerFileManager.GetInstanceFor(this.graphicsGenerator).RemoveListener();
        }
        catch (ObjectDisposedException)
        {
        }
    }

    /// <summary>
    /// set the jobId for a single Topobase Document const.
    /// </summary>
    /// <param name="tbDocument">The Name of the Topobase Document const</param>
    /// <param name="jobId">The job Id of the Topobase Doccument const.</param>
    public void SetJobIdForTopobaseDocument(string tbDocument, string jobId)
    {
        // Inserts or overwrites, so one job id is kept per document name.
        if (this.jobIds.ContainsKey(tbDocument))
        {
            this.jobIds[tbDocument] = jobId;
        }
        else
        {
            this.jobIds.Add(tbDocument, jobId);
        }
    }

    private void SetLeftValue(Point location, System.Drawing.Rectangle drawingArea)
    {
      if (autoCadDocument != null)
      {
        // Taking the client window work area(point(0, 0) to 100% client work area width/height) 
        // We return location value in % and we accept it in %.
        left = Math.Round(100.0 * (location.X - drawingArea.Location.X) / drawingArea.Width / m_virtualDockingGrid, m_roundingAccuracy) * m_virtualDockingGrid;
      }
      else
      {
        throw new GraphicsGenerationException(Resources.ExceptionNoAssociatedAutoCADDocumentFound);
      }
    }

    private void SetTopValue(Point location, System.Drawing.Rectangle drawingArea)
    {
      if (autoCadDocument != null)
      {
        // Taking the client window work area(point(0, 0) to 100% client work area width/height)
        // We return location value in % and we accept it in %.
        top = Math.Round(100.0 * (location.Y - drawingArea.Location.Y) / drawingArea.Height / m_virtualDockingGrid, m_roundingAccuracy) * m_virtualDockingGrid;

      }
      else
      {
        throw new GraphicsGenerationException(Resources.ExceptionNoAssociatedAutoCADDocumentFound);
      }
    }

    private void SetWidthValue(System.Drawing.Size size, System.Drawing.Rectangle drawingArea)
    {
      if (autoCadDocument != null)
      {
        // Taking the client window work area(point(0, 0) to 100% client work area width/height)
        // We return size value in % and we accept it in %.
        width = Math.Round(100.0 * size.Width / drawingArea.Width / m_virtualDockingGrid, m_roundingAccuracy) * m_virtualDockingGrid;
      }
      else
      {
        throw new GraphicsGenerationException(Resources.ExceptionNoAssociatedAutoCADDocumentFound);
      }
    }

    private void SetHeightValue(System.Drawing.Size size, System.Drawing.Rectangle drawingArea)
    {
      if ( autoCadDocument != null)
      {
        // Taking the client window work area(point(0, 0) to 100% client work area width/height)
        // We return size value in % and we accept it in %.
        height = Math.Round(100.0 * size.Height / drawingArea.Height / m_virtualDockingGrid, m_roundingAccuracy) * m_virtualDockingGrid;
      }
      else
      {
          throw new GraphicsGenerationException(Resources.ExceptionNoAssociatedAutoCADDocumentFound);
      }
    }

    /// <summary>
    /// Needs associatedMap to be non-null; CurrentMap.Get returning null would throw here. Job ids
    /// start empty on every construction.
    /// </summary>
    private void InitMapDocument()
    {
        // Init the hashmap
        layerHashMap = new HashMap<IDisplayModelMapLayer,IMapDocumentLayer>();

        // hook the LayerRemoved event of the map
        associatedMap.LayerRemoved += new Autodesk.Gis.Map.Platform.LayerRemovedHandler(OnAcMapMapLayerRemoved);
        this.isLayerRemovedEventAttached = true;

        jobIds = new Dictionary<string, string>(1);

        DroppedLayerFileManager.GetInstanceFor(this.graphicsGenerator).AddListener();
    }

    // Event handler to track Acmap map object events
    private void OnAcMapMapLayerRemoved( object sender, Autodesk.Gis.Map.Platform.AcMapMappingEventArgs args )
    {
      // If the layer hashmap contains layers
      if( layerHashMap.Count > 0 )
      {
        string name;
        AcMapLayer layer;

        HashMap<string, string> displayModelMapLayerMappingHashMap;
        string mapLayer;

        // Browse the list of IMapDocumentLayers for the one that has the layer name that has been passed in.
        // When we find it we remove its association, dispose the layer and NULL out the reference to it.
        foreach (IMapDocumentLayer mapDocumentLayer in this.layerHashMap.Values)
        {
          name = "";
          try
          {
            name = mapDocumentLayer.AcMapLayer.Name;
          }
          // If the layer name cannot be read, skip this layer.
          catch (OSGeo.MapGuide.MgUnclassifiedException) 
          {
              // Layers whose AcMapLayer name cannot be read are skipped rather than aborting the
              // search.
              continue;
          }

          if (name == args.Name)
          {
            layer = mapDocumentLayer.AcMapLayer;

            // remove the association with the DisplayModelMapLayer from the layer hashmap.
            this.layerHashMap.Remove(mapDocumentLayer.DisplayModelMapLayer);

            // Remove the mapping information from the user data HashMap on the AutoCAD document
            if (!this.autoCadDocument.UserData.IsReadOnly && !this.autoCadDocument.UserData.IsFixedSize)
            {
                displayModelMapLayerMappingHashMap = AutoCadDocument.UserData["DisplayModelMapLayerMapping"] as Autodesk.Map.IM.Collections.Generic.HashMap<string, string>;
                if ( displayModelMapLayerMappingHashMap != null && null != (object)displayModelMapLayerMappingHashMap)
                {
                    // The mapping in user data is keyed by the layer definition's string form, so
                    // it must be read before Dispose.
                    mapLayer = layer.LayerDefinition.ToString();
                    displayModelMapLayerMappingHashMap.Remove(mapLayer);
                }
            }

            layer.Dispose();
            mapDocumentLayer.AcMapLayer = null; // Clear reference to AcMapLayer.
            break;
          }
        } // For
      } 
    }

    private void AddUserDataToAutoCadDocument( Autodesk.AutoCAD.ApplicationServices.Document autoCadDocument, string displayModelName, string displayModelMapName)
    {
      if (null == autoCadDocument)
      {
        throw new ArgumentNullException("autoCadDocument");
      }

      // Remove then Add overwrites existing names, whichever display model map was there before.
      if (!autoCadDocument.UserData.IsReadOnly && !autoCadDocument.UserData.IsFixedSize)
      {
        if (autoCadDocument.UserData.ContainsKey("DisplayModelName"))
        {
          autoCadDocument.UserData.Remove("DisplayModelName");
        }
        autoCadDocument.UserData.Add("DisplayModelName", displayModelName);

        if (autoCadDocument.UserData.ContainsKey("DisplayModelMapName"))
        {
          autoCadDocument.UserData.Remove("DisplayModelMapName");
        }
        autoCadDocument.UserData.Add("DisplayModelMapName", displayModelMapName);
      }
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      // Dispose of the managed resources (our object state)
      this.Dispose( true );
    }

    /// <summary>
    /// Clears the layer map before unhooking, so a LayerRemoved event raised in between sees null.
    /// </summary>
    internal virtual void Dispose( bool isDisposing )
    {      
      if( isDisposing )
      {
        if (null != this.layerHashMap)
        {
          this.layerHashMap.Clear();
          this.layerHashMap = null;
        }

        this.UnHookEvents();

        // NULL out references to a few AutoCAD objects
        this.autoCadDocument = null;
        this.associatedMap = null;
      }
    }	

    #endregion
  }
}
