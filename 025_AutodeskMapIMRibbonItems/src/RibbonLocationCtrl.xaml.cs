/*
 * A WPF user control that fills a combo box with the active document's location definitions and
 * keeps its selection in step with the shared RibbonSourceUIService. Loading the control
 * subscribes to the service's StateChanged event and builds the list. Workspace, document and
 * location add or remove events rebuild the list, and a LocationChanged event only re-selects an
 * entry. When the user picks an entry, the choice is written back to the service. The
 * savingLocationActive flag stops the control from reacting to its own write, and
 * m_hookedLocationDefs records which definitions carry an Updated handler so they can be unhooked
 * on rebuild or unload.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Doc;
using LocationDef = Autodesk.Map.IM.Data.Doc.LocationDef;

#endregion

namespace Autodesk.Map.IM.RibbonItems
{
  /// <summary>
  /// Ribbon AutoCAD UI for switching a location.
  /// </summary>
  public partial class RibbonLocationCtrl : IndustryModelUserControl
  {
    /// <summary>
    /// Singleton shared with the other ribbon controls; this control reads the active document and
    /// selected location from it and writes the user's choice back.
    /// </summary>
    private readonly RibbonSourceUIService m_uiServices;
    /// <summary>
    /// True only while OnComboboxSelectionChanged writes the selection, so a LocationChanged
    /// notification raised during that write does not trigger PreSelectLocation.
    /// </summary>
    private bool savingLocationActive;
    /// <summary>
    /// Location definitions whose Updated event this control is currently hooked to.
    /// </summary>
    private readonly List<LocationDef> m_hookedLocationDefs = new List<LocationDef>();

    /// <summary>
    /// Constructor of Ribbon AutoCAD UI Location Control.
    /// </summary>
    public RibbonLocationCtrl()
    {
      InitializeComponent();

      m_uiServices = RibbonSourceUIService.Instance;
    }

    /// <summary>
    /// Default Location
    /// </summary>
    public LocationDef DefaultLocationDef
    {
      get
      {
        if (m_uiServices.ActiveDocument != null && m_uiServices.ActiveDocument.Connection != null)
        {
          return m_uiServices.ActiveDocument.Connection.LocationDefs.DefaultLocationDef;
        }

        return null;
      }
    }

    /// <summary>
    /// Does nothing when there is no document, connection or LocationDefs, and then leaves the old
    /// items in place. Otherwise it rebuilds the list with the default definition at index 0,
    /// followed by every definition sorted by name.
    /// </summary>
    private void AddLocationDefinitions()
    {
      if (m_uiServices.ActiveDocument != null &&
        m_uiServices.ActiveDocument.Connection != null &&
        m_uiServices.ActiveDocument.Connection.LocationDefs != null)
      {
        cmbLocation.Items.Clear();
        // Old handlers must be removed before new ones are hooked; otherwise each rebuild would
        // add another Updated handler to the same definitions.
        RemoveLocationDefUpdatedEvents();

        ComboBoxItem defaultItem = new ComboBoxItem();
        defaultItem.Content = DefaultLocationDef;
        cmbLocation.Items.Add(defaultItem);
        List<LocationDef> locationDefList = new List<LocationDef>();
          
        locationDefList.AddRange(m_uiServices.ActiveDocument.Connection.LocationDefs);
        // Ordinal order, so names "b", "A" and "Z" sort as "A", "Z", "b".
        locationDefList.Sort(new RepresentationNameComparer());

        foreach (LocationDef locationDefinition in locationDefList)
        {
          ComboBoxItem comboBoxLocationItem = new ComboBoxItem();
          comboBoxLocationItem.Content = locationDefinition;
          locationDefinition.Updated += OnLocationDefUpdated;
          m_hookedLocationDefs.Add(locationDefinition);
          cmbLocation.Items.Add(comboBoxLocationItem);
        }

        // Setting the selection raises OnComboboxSelectionChanged, which writes to the service;
        // the service setter skips the write when the value is unchanged.
        PreSelectLocation();
      }
    }

    /// <summary>
    /// Removes all registered events.
    /// </summary>
    private void RemoveLocationDefUpdatedEvents()
    {
      foreach (LocationDef locationDefinition in m_hookedLocationDefs)
      {
        locationDefinition.Updated -= OnLocationDefUpdated;
      }
      m_hookedLocationDefs.Clear();
    }

    /// <summary>
    /// Selects the item whose content equals the service's selected location. Index 0, the default
    /// entry, is selected when there is no selected location, no active document or no matching
    /// item.
    /// </summary>
    private void PreSelectLocation()
    {
      LocationDef loc = m_uiServices.SelectedLocation;

      if (loc != null && m_uiServices.ActiveDocument != null)
      {
        ComboBoxItem cbItem = null;

        foreach (ComboBoxItem item in cmbLocation.Items)
        {
          if (loc == item.Content as LocationDef)
          {
            cbItem = item;
            break;
          }
        }

        if (cbItem != null)
        {
          // Reassigning the same item is skipped to avoid a redundant selection change and
          // write-back.
          if (cbItem != cmbLocation.SelectedItem)
          {
            cmbLocation.SelectedItem = cbItem;
          }
        }
        else
        {
          cmbLocation.SelectedIndex = 0;
        }
      }
      else
      {
        cmbLocation.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Called before control is unloaded from its parent.
    /// </summary>
    protected override void OnIndustryModelControlUnload(object sender, RoutedEventArgs e)
    {
      // Both the service handler and the per-definition handlers are removed, so nothing calls
      // into the unloaded control.
      m_uiServices.StateChanged -= OnUIStateChanged;
      RemoveLocationDefUpdatedEvents();
    }

    /// <summary>
    /// Called before control is loaded to its parent.
    /// </summary>
    protected override void OnIndustryModelControlLoaded(object sender, RoutedEventArgs e)
    {
      m_uiServices.StateChanged += OnUIStateChanged;
      AddLocationDefinitions();
    }

    /// <summary>
    /// Called when the item has reported that it was activated.
    /// </summary>
    private void OnUIStateChanged(object sender, UiStateChangeEventArgs ea)
    {
      // Events not listed here, such as job or meta table events, are ignored by this control.
      switch (ea.Id)
      {
        case StateChangeEvent.ActiveDocumentChanged:
        case StateChangeEvent.WorkspaceOpened:
        case StateChangeEvent.WorkspaceRefreshed:
        case StateChangeEvent.LocationAdded:
        case StateChangeEvent.LocationRemoved:
          AddLocationDefinitions();
          break;

        case StateChangeEvent.WorkspaceClosed:
          cmbLocation.Items.Clear();
          break;

        case StateChangeEvent.LocationChanged:
          // don't resync if the location is actually the location event observer
          if (!savingLocationActive && m_uiServices.ActiveDocument != null)
          {
            PreSelectLocation();
          }

          break;
      }
    }

    private void OnComboboxSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (e.AddedItems.Count > 0)
      {
        ComboBoxItem item = e.AddedItems[0] as ComboBoxItem;
        if (item != null)
        {
          savingLocationActive = true;
          LocationDef selectedLocation = item.Content as LocationDef;
          if (selectedLocation != null)
          {
            m_uiServices.SelectedLocation = selectedLocation;
          }
          savingLocationActive = false;
        }
      }
    }

    /// <summary>
    /// Any hooked definition reporting an update causes a full rebuild, so the displayed entries
    /// and their order are refreshed.
    /// </summary>
    private void OnLocationDefUpdated(object sender, EventArgs e)
    {
      AddLocationDefinitions();
    }

    /// <summary>
    /// Efficient comparer for comparing representation names.
    /// </summary>
    private class RepresentationNameComparer : IComparer<LocationDef>
    {
      /// <summary>
      /// A null definition or an empty name compares as equal to anything; otherwise names compare
      /// ordinally, so "A" vs "B" returns a negative number.
      /// </summary>
      public int Compare(LocationDef loc1, LocationDef loc2)
      {
        if (loc1 == null || loc2 == null)
        {
          return 0;
        }

        if (string.IsNullOrEmpty(loc1.Name) || string.IsNullOrEmpty(loc2.Name))
        {
          return 0;
        }

        return string.Compare(loc1.Name, loc2.Name, StringComparison.Ordinal);
      }
    }
  }
}
