using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using Autodesk.Gis.UI.CoordinateSystem.Controls;
using Autodesk.Gis.UI.CoordinateSystem.ViewModel;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.API.GenericLayer;
using OSGeo.MapGuide;


namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
  /// <summary>
  /// Interaction logic for CalculationSettings
  /// </summary>
  partial class CalculationSettings : WrapPanel
  {
    #region Constructor

    /// <summary>
    /// Row object from the generic layer; its type is only known at run time, so it is read and
    /// written by reflection.
    /// </summary>
    object genericLayerDefaultCalculationSettings;
    /// <summary>
    /// Must match a property name on the generic layer row type exactly, or the browse result is
    /// dropped silently.
    /// </summary>
    const string REDUCTIONSYSTEMID = "ReductionSystemID";// from generic layer TB_SUR_CALC_PROJECT

    /// <summary>
    /// Construct the Survey_CalculationPage.
    /// </summary>
    public CalculationSettings()
    {
      InitializeComponent();

      //
      // Initialize the DataContext
      //
      this.InitializeDataContext();
    }

    /// <summary>
    /// InitializeDataContext.
    /// </summary>
    void InitializeDataContext()
    {
      // 
      // Retrieve the default reference row from Calculation settings from generic layer TB_SUR_CALC_PROJECT.
      // 
      this.genericLayerDefaultCalculationSettings = SurveyGenericLayer.GetGenericReferenceRow(this.SurveyApplication.DataObject.TBConnection, "TB_SUR_CALC_PROJECT", "TB_SUR_CALC_PROJECT_REF");

      //inject the settings
      if (this.genericLayerDefaultCalculationSettings == null)
        return;

      //
      // Set the DataObject for the user controls
      //
      this.DataContext = this.genericLayerDefaultCalculationSettings;
    }

    /// <summary>
    /// GetGenericLayerProperty returns the named property of the generic layer object, or null.
    /// </summary>
    static PropertyInfo GetGenericLayerProperty(object genericLayer, string propertyName)
    {
      // Returns null for a null object, an empty name, or a property that does not exist; callers
      // must test the result.
      PropertyInfo propertyInfo = null;
      if (genericLayer == null)
        return null;
      if (String.IsNullOrEmpty(propertyName))
        return null;
      var objectType = genericLayer.GetType();
      if (objectType != null)
        propertyInfo = objectType.GetProperty(propertyName);
      return propertyInfo;
    }

    #endregion

    #region Properties

    /// <summary>
    /// SurveyApplication singleton access.
    /// </summary>
    SurveyApplication SurveyApplication
    {
      get { return WeakSingleton<SurveyApplication>.Instance; }
    }

    /// <summary>
    /// FindExistingPoints property bound to the survey settings value
    /// </summary>
    public bool UseFindExistingPoints
    {
      // Reads and writes straight through to the shared survey settings, so no copy is kept on
      // this page.
      get
      {
        return this.SurveyApplication.DataObject.SurveySettings.UseFindExistingPoints;
      }
      set
      {
        this.SurveyApplication.DataObject.SurveySettings.UseFindExistingPoints = value;
      }
    }

    #endregion

    #region Handlers

    private void OnReductionSystemBrowseButtonClick(object sender, RoutedEventArgs e)
    {
      try
      {
        var cs = CoordinateSystemLibrary.SelectLibraryEntity<OSGeo.MapGuide.MgCoordinateSystem>(DefinitionType.CoordinateSystem, false);
        // Null means the user cancelled the picker; the existing value is left as it was.
        if (cs == null)
          return;
        // 
        // Retrieve the reduction system property of generic layer.
        // 
        PropertyInfo propertyInfo = GetGenericLayerProperty(this.genericLayerDefaultCalculationSettings, REDUCTIONSYSTEMID);
        // Setting the value by reflection does not refresh the text box unless the row type raises
        // property change notifications.
        if (propertyInfo != null)
          propertyInfo.SetValue(this.genericLayerDefaultCalculationSettings, cs.CsCode, null);
      }
      catch (Exception exception)
      {
        ExceptionHandlingManager.ShowExceptionDialog(exception);
      }
    }
    #endregion
  }
}
