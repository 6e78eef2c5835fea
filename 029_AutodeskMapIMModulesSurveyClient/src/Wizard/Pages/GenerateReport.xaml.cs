using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Report;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    using Exception = System.Exception;
  /// <summary>
  /// Wizard page for generating a report
  /// </summary>
  internal partial class GenerateReport : SurveyWizardBasePage
  {
    private const string cSurveyModuleName = "TB_SURVEY";
    private readonly Reports reports;

    /// <summary>
    /// Default constructor
    /// </summary>
    public GenerateReport()
    {
      SurveyApplication app = WeakSingleton<SurveyApplication>.Instance;
      reports = app.Document.ReportEngine.Reports(cSurveyModuleName);
      InitializeComponent();
      Loaded += OnLoaded;
    }

    #region Overrides
    /// <summary>
    /// Changes the visibility of the information TextBox there.
    /// Shows the warnings after task execution.
    /// </summary>
    /// <param name="visibility">the visibility</param>
    protected override void ChangeInformationVisibility(Visibility visibility)
    {
      // do nothing
    }

    /// <summary>
    /// The Calculation Step which is to be reached with this Page
    /// </summary>
    /// <returns>The reached calculation step</returns>
    protected override CalculationSteps GetCalculationStep()
    {
      return CalculationSteps.Undefined;
    }

    /// <summary>
    /// Has to be overloaded. Method called for initialization of the Buttons on this Survey-Page
    /// This method is virtual instead of abstract to ease development. If you have a Page with no buttons to hide or no links to disable to
    /// (for example a page with no actions at all such as a welcome screen)
    /// you are not forced to implement an empty method then.
    /// </summary>
    public override void InitSurveyUI()
    {
      // disable finish button when generate report wizard is active
      DisableFinishButton();
    }

    /// <summary>
    /// Can overlay the default task button enable behavior
    /// </summary>
    /// <returns>true, if execution of the Task should be enabled</returns>
    protected override bool CanExecute()
    {
      // Enabled only when reports were loaded and an entry is selected; the Count >= 0 test holds
      // for any list, so an empty list still passes it.
      return (reports != null && reports.Count >= 0 && !(reportsLBox.SelectedIndex < 0));
    }
    #endregion

    /// <summary>
    /// Called when the TaskButton is clicked
    /// </summary>
    /// <param name="sender">the button</param>
    /// <param name="e">the event data</param>
    protected override void OnTaskBtnClicked(object sender, RoutedEventArgs e)
    {
      // perform base class task
      base.OnTaskBtnClicked(sender, e);

      // The placeholder string added when no reports exist is not a Report, so the cast yields
      // null and nothing is previewed.
      var report = reportsLBox.SelectedItem as Report;
      if (report != null)
      {
        // Restricts the report to the current calculation project by its FID, e.g. FID 42 gives
        // the filter "scp.fid = 42".
        report.SetParameter("FILTER",
                            "scp.fid = " + SurveyApplication.DataObject.Cache.SurveyCalculationProject.FID);
        report.PreView();
      }
    }

    #region Event Handlers
    /// <summary>
    /// Fills the ListView
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="e">the event data</param>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      try
      {
        reportsLBox.DisplayMemberPath = "Caption";
        // Count >= 0 is always true for a loaded list, so the placeholder branch is reached only
        // when reports is null.
        if (reports != null && reports.Count >= 0)
        {
          foreach (Report report in reports)
          {
            reportsLBox.Items.Add(report);
          }
          if (reportsLBox.Items.CanSort)
          {
            // Sorting goes through the items view, so the order is by caption regardless of the
            // order the engine returns.
            reportsLBox.Items.SortDescriptions.Add(new SortDescription("Caption", ListSortDirection.Ascending));
          }
        }
        else
        {
          // The list is disabled so the placeholder text cannot be selected and the task button
          // stays off.
          reportsLBox.Items.Add(Properties.Resources.NoReportAvailable);
          reportsLBox.IsEnabled = false;
        }
      }
      catch (Exception ex)
      {
        ExceptionHandlingManager.ShowExceptionDialog(ex);
      }
    }
    #endregion
  }
}
