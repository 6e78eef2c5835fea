using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;

namespace Autodesk.Map.IM.RibbonItems
{
  /// <summary>
  /// UI for choosing a TB document.
  /// </summary>
  public partial class RibbonSourceCtrl : IndustryModelUserControl
  {
    /// <summary>
    /// Shared singleton service. The control listens only between its Loaded and Unload handlers.
    /// </summary>
    private readonly RibbonSourceUIService m_uiServices;

    /// <summary>
    /// Constructor of Ribbon AutoCAD UI Source Control.
    /// </summary>
    public RibbonSourceCtrl()
    {
      InitializeComponent();

      m_uiServices = RibbonSourceUIService.Instance;
    }

    /// <summary>
    /// Called before needs to be unloaded to its parent.
    /// </summary>
    protected override void OnIndustryModelControlUnload(object sender, RoutedEventArgs e)
    {
      m_uiServices.StateChanged -= OnUIStateChanged;
    }

    /// <summary>
    /// Called when the item has loaded to its parent.
    /// </summary>
    protected override void OnIndustryModelControlLoaded(object sender, RoutedEventArgs e)
    {
      m_uiServices.StateChanged += OnUIStateChanged;

      // e.g. Workspace had been opened before RibbonSourceCtrl was loaded.
      // Populate the ComboBox with Documents and select the current document
      PopulateSourceListForCurrentWorkspace();
      SyncToActiveDocument();
    }

    /// <summary>
    /// Called when the item has reported that it was activated.
    /// </summary>
    private void OnUIStateChanged(object sender, UiStateChangeEventArgs ea)
    {
      switch (ea.Id)
      {
        // Activation changes only which document is current, not the set of documents, so only the
        // selection is synced.
        case StateChangeEvent.ActiveDocumentChanged:
          SyncToActiveDocument();
          break;

        case StateChangeEvent.WorkspaceOpened:
        case StateChangeEvent.WorkspaceRefreshed:
          PopulateSourceListForCurrentWorkspace();
          SyncToActiveDocument();
          break;

        case StateChangeEvent.WorkspaceClosed:
          cmbSource.Items.Clear();
          break;
      }
    }

    /// <summary>
    /// The chosen document becomes the active one. The service writes only when it differs, so
    /// picking the current document does nothing.
    /// </summary>
    private void OnComboboxSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (e.AddedItems.Count > 0)
      {
        var item = e.AddedItems[0] as ComboBoxItem;
        var doc = item.Content as Document;

        m_uiServices.ActiveDocument = doc;
      }
    }

    /// <summary>
    /// Old items have their Content cleared before removal, so they stop referencing documents.
    /// Then one item is added per open document. The list stays empty while no application is
    /// active.
    /// </summary>
    private void PopulateSourceListForCurrentWorkspace()
    {
      foreach (object item in cmbSource.Items)
      {
        var cbItem = item as ComboBoxItem;

        if (item != null)
        {
          cbItem.Content = null;
        }
      }
      cmbSource.Items.Clear();

      var openDocuments = m_uiServices.OpenDocuments;
      if (openDocuments != null)
      {
        foreach (Document document in openDocuments)
        {
          var item = new ComboBoxItem();
          item.Content = document;
          item.IsEnabled = true;
          cmbSource.Items.Add(item);
        }
      }
    }

    /// <summary>
    /// Selects the item holding the same Document instance as the active one. It assigns only on
    /// change, because SelectionChanged pushes the document back to the service. With no active
    /// document or no match, the selection is left as it is.
    /// </summary>
    private void SyncToActiveDocument()
    {
      if (m_uiServices.ActiveDocument != null)
      {
        ComboBoxItem foundItem = null;

        foreach (ComboBoxItem cbItem in cmbSource.Items)
        {
          if (m_uiServices.ActiveDocument == cbItem.Content as Document)
          {
            foundItem = cbItem;
            break;
          }
        }

        if (foundItem != null && foundItem != cmbSource.SelectedItem)
        {
          cmbSource.SelectedItem = foundItem;
        }
      }
    }
  }
}
