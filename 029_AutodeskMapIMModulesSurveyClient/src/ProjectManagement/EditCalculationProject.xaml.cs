/*
 * Edits the calculation project held in the survey application's data cache through a
 * CalculationProjectProxy set as the window's DataContext. Saving runs the validation mediator
 * first, then saves the proxy and refreshes the application title; each handler sends unexpected
 * exceptions to the shared exception dialog.
 */
using System;
using System.Windows;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.ProjectManagement
{
    using Exception = System.Exception;
	internal partial class EditCalculationProject : Window
	{
		public EditCalculationProject()
		{
			this.InitializeComponent();
			Icon = SurveyApplication.SurveyIcon;

			TextBoxCalculationProjectName.Focus();

			SurveyApplication app = WeakSingleton<SurveyApplication>.Instance;

			// Read once here, so the label keeps the name the project had when the dialog opened.
			currentName.Text = " - " + app.DataObject.Cache.SurveyCalculationProject.Name;

			this.DataContext = new CalculationProjectProxy(app.DataObject.Cache.SurveyCalculationProject);
		}

		private void OnSave(object sender, RoutedEventArgs args)
		{
			try
			{
				// On failed validation nothing is saved and the window stays open for correction.
				if (valRuleMediator.ValidateObservedControls())
				{
					CalculationProjectProxy proxy = (CalculationProjectProxy)DataContext;

					try
					{
						proxy.Save();
						WeakSingleton<SurveyApplication>.Instance.UpdateTitle();
					}
					catch (SurveyDataException e)
					{
						ExceptionHandlingManager.ShowDataDialog(e, Properties.Resources.ErrorCanNotSaveEditedCalculationProject);
					}
					// Reached after a successful save and also after a SurveyDataException was
					// reported, so the dialog closes in both cases.
					Close();
				}
			}
			catch (Exception e)
			{
				ExceptionHandlingManager.ShowExceptionDialog(e);
			}
		}
		private void OnCancel(object sender, RoutedEventArgs args)
		{
			try
			{
				Close();
			}
			catch (Exception e)
			{
				ExceptionHandlingManager.ShowExceptionDialog(e);
			}
		}

		private void OnHelpClicked(object sender, RoutedEventArgs args)
		{
			try
			{    
				WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyRenameCalculationProject);
			}
			catch (Exception e)
			{
				ExceptionHandlingManager.ShowExceptionDialog(e);
			}
		}
	}
}
