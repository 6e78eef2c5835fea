/*
 * Edits the project group cached by the survey application, following the same flow as the other
 * edit dialogs: a ProjectGroupProxy bound as DataContext, a validated save through the proxy, then
 * a title refresh and close.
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
	internal partial class EditProjectGroup : Window
	{
		public EditProjectGroup()
		{
			this.InitializeComponent();
			Icon = SurveyApplication.SurveyIcon;
			
			TextBoxProjectGroupName.Focus();

			SurveyApplication app = WeakSingleton<SurveyApplication>.Instance;

			// Captures the group name at opening; this label is assigned once and is not refreshed
			// by later edits.
			currentName.Text = " - " + app.DataObject.Cache.SurveyProjectGroup.Name;

			this.DataContext = new ProjectGroupProxy(app.DataObject.Cache.SurveyProjectGroup);
		}
		
		private void OnSave(object sender, RoutedEventArgs args)
		{
			try
			{
				// A false result from the mediator leaves the group unsaved and the dialog open
				// for correction.
				if (valRuleMediator.ValidateObservedControls())
				{
					ProjectGroupProxy proxy = (ProjectGroupProxy)DataContext;
					
					try
					{
						proxy.Save();
						WeakSingleton<SurveyApplication>.Instance.UpdateTitle();
					}
					catch (SurveyDataException e)
					{
						ExceptionHandlingManager.ShowDataDialog(e, Properties.Resources.ErrorCanNotSaveCreatedProjectGroup);
					}
					// Closes even after a save error, once the data dialog has been shown.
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
				WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyRenameProjectGroup);
			}
			catch (Exception e)
			{
				ExceptionHandlingManager.ShowExceptionDialog(e);
			}
		}
	}
}
