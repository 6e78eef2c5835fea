using System;
using System.Windows;

using Autodesk.Map.IM.Data;

using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.WpfControls;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
	{
    using Exception = System.Exception;
	/// <summary>
	/// Asks how to connect two points whose field codes are not identical.
	/// </summary>
	internal partial class DifferentFieldCode
		{
		#region Fields

		/// <summary>
		/// NotIdentical is the default, so closing the window without pressing a button gives the
		/// same result as the Not identical button.
		/// </summary>
		private ConnectWhenFieldCodesAreNotIdentical result = ConnectWhenFieldCodesAreNotIdentical.NotIdentical;
		/// <summary>
		/// The application is fetched from the weak singleton on each access instead of being held
		/// by the dialog.
		/// </summary>
		SurveyApplication SurveyApplication
			{
			get { return WeakSingleton<SurveyApplication>.Instance; }
			}
		Document document;

		/// <summary>
		/// Only the feature ids are kept; the field points are loaded from the document connection
		/// each time Show is pressed.
		/// </summary>
		long fidFirstPoint;
		long fidSecondPoint;

		#endregion

		#region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DifferentFieldCode"/> class.
        /// </summary>
		public DifferentFieldCode(long fidFirstPoint, string identifierFirstPoint, string fieldcodeFirstPoint, long fidSecondPoint,
			string identifierSecondPoint, string fieldcodeSecondPoint, Document document)
			{
			InitializeComponent();

			//set window title and icon
			this.Icon = Autodesk.Map.IM.Modules.Survey.Client.SurveyApplication.SurveyIcon;

			this.TextBoxIdentifierFirstPoint.Text = identifierFirstPoint;
			this.TextBoxFieldcodeFirstPoint.Text = fieldcodeFirstPoint;
			this.TextBoxIdentifierSecondPoint.Text = identifierSecondPoint;
			this.TextBoxFieldcodeSecondPoint.Text = fieldcodeSecondPoint;

			this.fidFirstPoint = fidFirstPoint;
			this.fidSecondPoint = fidSecondPoint;

			this.document = document;

			// Handle Buttons
			if (!this.SurveyApplication.DataObject.SurveyHelper.IsGraphicConnected())
				{
				this.Button.IsEnabled = false;
				}
			}

		#endregion

		#region Properties

		public ConnectWhenFieldCodesAreNotIdentical Result
			{
			get
				{
				return result;
				}
			}

		#endregion

		#region Button handling

		/// <summary>
		/// Highlights both points in the map.
		/// </summary>
		private void OnButtonShowClicked(object sender, EventArgs e)
			{
			try
				{
				// Both points are read again from the database, so the highlight shows their
				// stored state rather than the values shown in the text boxes.
				SurveyFieldPoint fieldPointFirst = new SurveyFieldPoint(document.Connection, fidFirstPoint);
				SurveyFieldPoint fieldPointSecond = new SurveyFieldPoint(document.Connection, fidSecondPoint);

				FeatureList features = new FeatureList(fieldPointFirst.Feature);
				features.Add(fieldPointSecond.Feature);

				// Both features are highlighted in a single call, so they appear together on the
				// map.
				SurveyApplication.DataObject.SurveyHelper.HighlightFeatures(features, true);
				}

			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

		/// <summary>
		/// Called when [button not identical clicked].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnButtonNotIdenticalClicked(object sender, EventArgs e)
			{
			try
				{
				// The result is set before Close so that a caller reading Result after the dialog
				// returns sees this choice.
				this.result = ConnectWhenFieldCodesAreNotIdentical.NotIdentical;

				Close();

				// Force an immediate repaint of this dialog
				this.DoEvents();
				}

			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

		/// <summary>
		/// Called when [button use first point clicked].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnButtonUseFirstPointClicked(object sender, EventArgs e)
			{
			try
				{
				this.result = ConnectWhenFieldCodesAreNotIdentical.UseFirstPoint;
				Close();

				// Force an immediate repaint of this dialog
				this.DoEvents();
				}

			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}

			}

		/// <summary>
		/// Handles the Click event of the OnButtonUseSecondClicked control.
		/// </summary>
		private void OnButtonUseSecondClicked(object sender, EventArgs e)
			{
			try
				{
				this.result = ConnectWhenFieldCodesAreNotIdentical.UseSecondPoint;
				Close();

				// Force an immediate repaint of this dialog
				this.DoEvents();
				}

			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

		/// <summary>
		/// Handles the Click event of the OnButtonAbortSearchingClicked control.
		/// </summary>
		private void OnButtonAbortSearchingClicked(object sender, EventArgs e)
			{
			try
				{
				// Abort is a result of its own, separate from NotIdentical, so the caller can tell
				// stopping the search apart from refusing the join.
				this.result = ConnectWhenFieldCodesAreNotIdentical.Abort;
				Close();

				// Force an immediate repaint of this dialog
				this.DoEvents();
				}

			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

		private void OnHelpClicked(object sender, RoutedEventArgs args)
			{
			try
				{
				WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyDifferentFieldCode);
				}

			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

		#endregion
		}
	}
