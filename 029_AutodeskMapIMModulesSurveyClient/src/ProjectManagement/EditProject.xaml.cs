/*
 * Dialog for editing the cached survey project: the constructor wraps SurveyProject in a
 * ProjectProxy used as DataContext and labels the window with the name it had on opening. OnSave
 * saves through that proxy only once the mediator's validation passes, while Cancel closes without
 * calling Save.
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
	internal partial class EditProject : Window
	{
		public EditProject()
		{
			this.InitializeComponent();
			Icon = SurveyApplication.SurveyIcon;

			TextBoxProjectName.Focus();

			SurveyApplication app = WeakSingleton<SurveyApplication>.Instance;

			currentName.Text = " - " + app.DataObject.Cache.SurveyProject.Name;

			this.DataContext = new ProjectProxy(app.DataObject.Cache.SurveyProject);
		}

		private void OnSave(object sender, RoutedEventArgs args)
		{
			try
			{
				if (valRuleMediator.ValidateObservedControls())
				{
					ProjectProxy proxy = (ProjectProxy)DataContext;
					
					try
					{
						proxy.Save();
						// Skipped when Save throws, so the title changes only after a stored edit.
						WeakSingleton<SurveyApplication>.Instance.UpdateTitle();
					}
					catch (SurveyDataException e)
					{
						ExceptionHandlingManager.ShowDataDialog(e, Properties.Resources.ErrorCanNotSaveEditedProject);
					}
					// Any exception other than SurveyDataException bypasses this Close and is
					// shown by the outer handler, leaving the dialog open.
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
				WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyRenameProject);
			}
			catch (Exception e)
			{
				ExceptionHandlingManager.ShowExceptionDialog(e);
			}
		}
	}
}
