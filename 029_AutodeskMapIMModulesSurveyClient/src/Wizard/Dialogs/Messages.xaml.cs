/*
 * Window that lists the messages of the current survey calculation project in a grid. The
 * constructor binds the grid to the project's Messages collection only when both the cache and its
 * project exist. Closing the window detaches that collection again.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Shell;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.Client.DataGridControls;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
{
    using Exception = System.Exception;
	/// <summary>
	/// Shows the messages of the current survey calculation project
	/// </summary>
	internal partial class Messages
		{
		public Messages()
			{
			InitializeComponent();

			//set window title and icon
			Icon = SurveyApplication.SurveyIcon;

			var application = WeakSingleton<SurveyApplication>.Instance;
			// Without a cache or project the constructor returns early, leaving the grid with no
			// items source while the window still opens.
			if ((application.DataObject.Cache == null) || (application.DataObject.Cache.SurveyCalculationProject == null))
				{
				return;
				}

			// Messages of the current SurveyCalculationProject
			filesMatrix.ItemsSource = application.DataObject.Cache.SurveyCalculationProject.Messages;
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

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
			{
			base.OnClosing(e);

			// Clearing ItemsSource on closing drops the grid's reference to the project's message
			// collection; the null check covers a grid that was never created.
			if (this.filesMatrix != null)
				{
				this.filesMatrix.ItemsSource = null;
				}
			}

		private void OnHelpClicked(object sender, RoutedEventArgs args)
			{
			try
				{
				WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyMessage);
				}

			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}
		}
	}
