using System;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.Client.DataGridControls;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
	{
    using Exception = System.Exception;
	/// <summary>
	/// Lists the files imported into the current survey calculation project
	/// </summary>
	internal partial class ImportedFiles
		{
        public ImportedFiles()
			{
			InitializeComponent();

			//set window title and icon
			Icon = SurveyApplication.SurveyIcon;

            // Unlike Messages, this constructor does not check the cache or project for null, so
            // it requires a loaded calculation project.
            SurveyApplication application = WeakSingleton<SurveyApplication>.Instance;

            // Files of the current SurveyCalculationProject
            SurveyFiles surveyFiles = new SurveyFiles(application.DataObject.TBConnection, application.DataObject.Cache.SurveyCalculationProject.FID);
            filesMatrix.ItemsSource = surveyFiles;

			}
		private void OnClose(object sender, RoutedEventArgs args)
			{
			try
				{
				Close();
				}

			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

		/// <summary>
		/// Called when [help clicked].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnHelpClicked(object sender, RoutedEventArgs args)
			{
			try
				{
				// Each dialog passes its own help topic resource to the same help call.
				WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyImportedFile);
				}

			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}
		}
	}
