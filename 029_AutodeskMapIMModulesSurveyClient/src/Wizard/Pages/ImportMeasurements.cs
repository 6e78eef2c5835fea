/*
 * Builds, in code, a wizard page that imports a field data file into the cached calculation
 * project through an import plug-in. InitSurveyUI lists the plug-in formats and fills the operator
 * and instrument lists. The task button can run once a format, an operator, an instrument and an
 * existing file are chosen. The click handler packs those choices into a parameter array and runs
 * the import on a background thread under a cancellable status form. It then shows the plug-in's
 * message and raises the project's calculation step. The page counts as complete once the project
 * holds sessions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.PlugInCaller;
using Microsoft.Win32;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    using Exception = System.Exception;
    /// <summary>
    /// Wizard page that imports field data files into the current calculation project: the user
    /// picks the file format (an import plug-in), the operator, the instrument and the file; the
    /// task runs the plug-in's import.
    /// </summary>
    internal class ImportMeasurements : SurveyWizardBasePage
    {
        /// <summary>
        /// Items are KeyValuePair&lt;Type, string&gt; entries from the formats dictionary: the list
        /// shows the format name (Value), and SelectedValue is the plug-in type (Key).
        /// </summary>
        private readonly ComboBox formatCBox = new ComboBox { DisplayMemberPath = "Value", SelectedValuePath = "Key" };
        private readonly ComboBox operatorCBox = new ComboBox { DisplayMemberPath = "Name" };
        private readonly ComboBox instrumentCBox = new ComboBox { DisplayMemberPath = "Name" };
        private readonly TextBox fileTBox = new TextBox();
        private readonly TextBlock informationText = new TextBlock { TextWrapping = TextWrapping.Wrap };
        /// <summary>
        /// Collapsed at start; ChangeInformationVisibility switches it.
        /// </summary>
        private readonly GroupBox groupBoxInformation = new GroupBox { Header = "Information", Visibility = Visibility.Collapsed };

        public ImportMeasurements()
        {
            var browse = new Button { Content = "Browse...", MinWidth = 75 };
            browse.Click += OnBrowse;
            groupBoxInformation.Content = informationText;
            var panel = new StackPanel { Margin = new Thickness(5) };
            panel.Children.Add(new Label { Content = "File format:" });
            panel.Children.Add(formatCBox);
            panel.Children.Add(new Label { Content = "Operator:" });
            panel.Children.Add(operatorCBox);
            panel.Children.Add(new Label { Content = "Instrument:" });
            panel.Children.Add(instrumentCBox);
            panel.Children.Add(new Label { Content = "File:" });
            panel.Children.Add(fileTBox);
            panel.Children.Add(browse);
            panel.Children.Add(groupBoxInformation);
            Content = panel;
            taskButton.Content = "Import";
        }

        protected override CalculationSteps GetCalculationStep()
        {
            return CalculationSteps.ImportMeasurementsStart;
        }

        protected override void ChangeInformationVisibility(Visibility visibility)
        {
            groupBoxInformation.Visibility = visibility;
        }

        public override void InitSurveyUI()
        {
            var formats = new Dictionary<Type, string>();
            foreach (Type format in ImportPlugInCaller.FindFormats())
            {
                // Each plug-in is created only to read its FormatName and is disposed at once; the
                // import later creates a fresh instance from the same type.
                using (FileFormatPlugIn plugIn = ImportPlugInCaller.Create(format, SurveyApplication.DataObject.TBConnection))
                {
                    // Dictionary.Add throws on a type seen twice, so every found format must be a
                    // distinct type.
                    formats.Add(format, plugIn.FormatName);
                }
            }

            formatCBox.ItemsSource = formats;
            operatorCBox.ItemsSource = SurveyApplication.DataObject.SurveyOperatorsLazy;
            instrumentCBox.ItemsSource = SurveyApplication.DataObject.SurveyInstrumentsLazy;
            // With no formats nothing is selected, so CanExecute stays false.
            if (formats.Count > 0)
                formatCBox.SelectedIndex = 0;
            EnableFinishButton();
        }

        /// <summary>Complete once the project holds imported sessions.</summary>
        public override bool IsPageComplete()
        {
            SurveyCalculationProject project = SurveyApplication.DataObject.Cache.SurveyCalculationProject;
            // False when no calculation project is cached.
            return project != null && project.Sessions.Count > 0;
        }

        protected override bool CanExecute()
        {
            // File.Exists returns false for empty or malformed text instead of throwing, so a
            // blank file box just keeps the task disabled.
            return formatCBox.SelectedValue != null && operatorCBox.SelectedItem != null &&
                   instrumentCBox.SelectedItem != null && File.Exists(fileTBox.Text);
        }

        private void OnBrowse(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new OpenFileDialog();
                // ShowDialog returns false or null on cancel; only true replaces the file text.
                if (dialog.ShowDialog() == true)
                    fileTBox.Text = dialog.FileName;
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        protected override void OnTaskBtnClicked(object sender, RoutedEventArgs e)
        {
            base.OnTaskBtnClicked(sender, e);

            SurveyCalculationProject project = SurveyApplication.DataObject.Cache.SurveyCalculationProject;
            var job = new BackgroundJob<object>(ImportFile_WorkerThread);
            var statusForm = StatusForm<object>.CreateContinuousForm(job);
            statusForm.CancelButtonEnabled = true;
            // Cancelling aborts the worker thread; the worker turns the resulting
            // ThreadAbortException into WizardStepAbortException.
            statusForm.AbortThreadOnCancel = true;
            // Carries the plug-in's message back from the worker, which writes it to the O
            // property.
            var message = new ObjectContainer();
            // The order is fixed: the worker reads index 0 as the format type, 1 the file, 2 the
            // project, 3 the operator, 4 the instrument and 5 the message container. Changing one
            // side alone causes cast errors.
            statusForm.Parameters = new object[]
            {
                formatCBox.SelectedValue, new FileInfo(fileTBox.Text), project,
                operatorCBox.SelectedItem, instrumentCBox.SelectedItem, message
            };
            try
            {
                statusForm.ShowDialog();
            }
            catch (StatusFormException sfe)
            {
                // A cancelled import returns here without touching the information text or the
                // calculation step; any other failure is rethrown.
                if (sfe.InnerException is WizardStepAbortException)
                    return;
                throw;
            }

            // The as cast leaves the text null when the worker stored no string.
            informationText.Text = message.O as string;
            // Only raises the step: a project already past ImportMeasurementsStart keeps its later
            // step.
            if (project.CurrentCalculationStep < CalculationSteps.ImportMeasurementsStart)
                project.CurrentCalculationStep = CalculationSteps.ImportMeasurementsStart;
        }

        protected override void UpdateNavigation()
        {
            SurveyApplication.UpdateNavigationLinks();
        }

        /// <summary>Runs on the background thread; the parameters come in the order the click handler sets them.</summary>
        private void ImportFile_WorkerThread(IStatusDisplay progressForm, params object[] parameters)
        {
            try
            {
                // The map's redraw is held for the whole import and released on dispose, even if
                // the import throws. The plug-in is created on this thread and disposed
                // afterwards.
                using (SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                using (FileFormatPlugIn plugIn = ImportPlugInCaller.Create((Type)parameters[0], SurveyApplication.DataObject.TBConnection))
                {
                    string message;
                    ImportPlugInCaller.Import(plugIn, (FileInfo)parameters[1], (SurveyCalculationProject)parameters[2],
                                              (SurveyOperator)parameters[3], (SurveyInstrument)parameters[4], progressForm, out message);
                    ((ObjectContainer)parameters[5]).O = message;
                }
            }
            catch (ThreadAbortException)
            {
                throw new WizardStepAbortException();
            }
        }
    }
}
