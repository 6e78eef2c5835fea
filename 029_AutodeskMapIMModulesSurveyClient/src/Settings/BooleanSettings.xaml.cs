/*
 * Tracks the numeric codes chosen as true and false in the survey settings and keeps them from
 * being equal. The constructor loads the stored codes from SurveySettings. It then wires the two
 * numeric up-down controls. Their ValueChanged handlers update the tracked codes and mark the
 * edited control red with a tooltip when both show the same number. They reset both controls when
 * the numbers differ. The tracked codes and the equality flag are exposed as properties for the
 * owner of this panel to read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.CustomControls;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
  /// <summary>
  /// Interaction logic for BooleanSettings
  /// </summary>
  internal partial class BooleanSettings : WrapPanel
  {
    #region Fields

    /// <summary>
    /// Cached settings object, filled on the first read of the SurveySettings property.
    /// </summary>
    SurveySettings surveySettings;
    /// <summary>
    /// True while the last handler found both controls equal; cleared by
    /// ResetBorderBrushAndToolTip.
    /// </summary>
    bool booleanValuesEquals;
    int booleanTrueValue;
    int booleanFalseValue;
    readonly SolidColorBrush defaultBorderBrush;
    readonly string errorMessage = Properties.Resources.TrueFalseCannotBeTheSame;

    /// <summary>
    /// While set, the next ValueChanged of that control takes its new value without comparing it
    /// with the other control. InitializeDataContext clears the flag when the stored code is 0, so
    /// a change away from 0 is checked at once.
    /// </summary>
    private bool booleanTrueValuesFirstTime = true;
    private bool booleanFalseValuesFirstTime = true;
    #endregion

    #region Constructor

    /// <summary>
    /// Construct the Boolean Settings Page.
    /// </summary>
    public BooleanSettings()
    {
      InitializeComponent();

      //
      // Initialize the DataContext
      //
      this.InitializeDataContext();

      //
      // Register the events
      //
      this.RegisterEvents();

      //Remember the Default BorderBrush for TextBox
      defaultBorderBrush = this.FindResource("ListBorder") as SolidColorBrush;
    }

    /// <summary>
    /// InitializeDataContext
    /// </summary>
    void InitializeDataContext()
    {
      // 
      // Set the DataObject for the user controls
      // 
      if (SurveySettings != null)
      {
        this.DataContext = SurveySettings;
      }
      // Reading SurveySettings here fills the surveySettings field, which the following lines read
      // directly.
      if (SurveySettings != null)
      {
        booleanTrueValue = surveySettings.TrueValue;
        booleanFalseValue = surveySettings.FalseValue;

        if (booleanTrueValue == 0)
          booleanTrueValuesFirstTime = false;
        if (booleanFalseValue == 0)
          booleanFalseValuesFirstTime = false;
      }
    }

    /// <summary>
    /// Register the events
    /// </summary>
    void RegisterEvents()
    {
      UseAsTrueNumericUpDown.ValueChanged += OnUseAsTrueNumericUpDownValueChanged;
      UseAsFalseNumericUpDown.ValueChanged += OnUseAsFalseNumericUpDownValueChanged;
    }

    /// <summary>
    /// Reset Border brush and Tool tip
    /// </summary>
    private void ResetBorderBrushAndToolTip()
    {
      UseAsTrueNumericUpDown.ToolTip = null;
      UseAsFalseNumericUpDown.ToolTip = null;
      booleanValuesEquals = false;
      // The brush is null when the ListBorder resource is not a SolidColorBrush; the borders are
      // then left as they are.
      if (defaultBorderBrush != null)
      {
        UseAsTrueNumericUpDown.BorderBrush = defaultBorderBrush;
        UseAsFalseNumericUpDown.BorderBrush = defaultBorderBrush;
      }
    }

    /// <summary>
    /// Example: false shows 0 and true goes from 1 to 0. booleanTrueValue stays 1, the true control
    /// turns red with the error tooltip, and booleanValuesEquals becomes true. Moving true to 2
    /// then stores 2, resyncs booleanFalseValue to 0 and resets both controls.
    /// </summary>
    void OnUseAsTrueNumericUpDownValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
    {
      try
      {
        if (booleanTrueValuesFirstTime)
        {
          // Casting decimal to int drops the fraction and throws OverflowException for values
          // outside int, which the catch shows as a dialog.
          booleanTrueValue = (int)e.NewValue;
          booleanTrueValuesFirstTime = false;
        }
        else
        {
          if (UseAsTrueNumericUpDown.Value == UseAsFalseNumericUpDown.Value)
          {
            // An equal value is not stored; the previous code is kept while the control is
            // flagged.
            booleanTrueValue = (int)e.OldValue;
          }
          else
          {
            booleanTrueValue = (int)e.NewValue;
            // The other code is resynced as well, since it may have been held at an old value when
            // it was rejected as equal.
            booleanFalseValue = (int)UseAsFalseNumericUpDown.Value;
          }
        }


        if (UseAsTrueNumericUpDown.Value == UseAsFalseNumericUpDown.Value)
        {
          UseAsTrueNumericUpDown.BorderBrush = Brushes.Red;
          UseAsTrueNumericUpDown.ToolTip = errorMessage;
          booleanValuesEquals = true;
        }
        else
        {
          // Clears both controls, so fixing either one also clears a flag left on the other.
          ResetBorderBrushAndToolTip();
        }

      }
      catch (Exception ex)
      {
        ExceptionHandlingManager.ShowExceptionDialog(ex);
      }
    }

    /// <summary>
    /// Mirrors the true handler with the roles of the two controls swapped.
    /// </summary>
    void OnUseAsFalseNumericUpDownValueChanged(object sender, RoutedPropertyChangedEventArgs<decimal> e)
    {
      try
      {
        if (booleanFalseValuesFirstTime)
        {
          booleanFalseValue = (int)e.NewValue;
          booleanFalseValuesFirstTime = false;
        }
        else
        {

          if (UseAsFalseNumericUpDown.Value == UseAsTrueNumericUpDown.Value)
          {
            booleanFalseValue = (int)e.OldValue;
          }
          else
          {
            booleanFalseValue = (int)e.NewValue;
            booleanTrueValue = (int)UseAsTrueNumericUpDown.Value;
          }
        }

        if (UseAsFalseNumericUpDown.Value == UseAsTrueNumericUpDown.Value)
        {
          UseAsFalseNumericUpDown.BorderBrush = Brushes.Red;
          UseAsFalseNumericUpDown.ToolTip = errorMessage;
          booleanValuesEquals = true;
        }
        else
        {
          ResetBorderBrushAndToolTip();
        }
      }
      catch (Exception ex)
      {
        ExceptionHandlingManager.ShowExceptionDialog(ex);
      }
    }

    #endregion

    #region Properties
    /// <summary>
    /// Local access to survey settings object
    /// </summary>
    public SurveySettings SurveySettings
    {
      get
      {
        if (surveySettings == null)
        {
          // Fetched lazily from the application's data object; a null result is fetched again on
          // the next read.
          surveySettings = this.SurveyApplication.DataObject.SurveySettings;
        }

        return surveySettings;
      }
    }

    /// <summary>
    /// For checking the BOOLEAN_TRUE and BOOLEAN_FALSE values
    /// </summary>
    public bool BooleanValuesEquals
    {
      // Reflects the last equality check made by a handler; setting it does not change the
      // borders.
      get { return booleanValuesEquals; }
      set { booleanValuesEquals = value; }
    }

    /// <summary>
    /// For checking the BooleanTrueValue value
    /// </summary>
    public int BooleanTrueValue
    {
      // Holds the last accepted true code, which can differ from what the control shows while the
      // controls are flagged equal.
      get { return booleanTrueValue; }
      set { booleanTrueValue = value; }
    }

    /// <summary>
    /// For checking the BooleanFalseValue value
    /// </summary>
    public int BooleanFalseValue
    {
      // Follows the same rule as BooleanTrueValue for the false code.
      get { return booleanFalseValue; }
      set { booleanFalseValue = value; }
    }

    /// <summary>
    /// SurveyApplication singleton access.
    /// </summary>
    SurveyApplication SurveyApplication { get { return WeakSingleton<SurveyApplication>.Instance; } }

    #endregion
  }
}
