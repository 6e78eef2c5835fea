/*
 * Shows the identical point pairs it is given in a grid and lets the user open the measurement
 * behind a pair. A single right-click on the grid stores a hit test and shows or hides the two
 * context menu items. Either menu item then reads that stored hit test to find the row, casts its
 * bound item back to a pair and passes one point's measure to OpenMeasurementDialog. The menu
 * handlers therefore rely on a right-click having set the hit test first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Forms.WpfControls;
using System.Windows.Forms;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
	{
    using Exception = System.Exception;
	/// <summary>
	/// Critical identical points available in measurements
	/// </summary>
	internal partial class CriticalIdenticalPoints
		{
		#region Fields

		private Autodesk.Map.IM.Forms.Application application;
		private SurveyIdenticalPointPairs identicalPointPairs;
        /// <summary>
        /// Last right-click position on the grid. The mouse handler writes it and both menu
        /// handlers read it; it is null until the first single right-click.
        /// </summary>
        DataGridView.HitTestInfo hitTestInfo;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CriticalIdenticalPoints"/> class.
		/// </summary>
		public CriticalIdenticalPoints(Forms.Application application, SurveyIdenticalPointPairs identicalPointPairs)
			{
			// Both arguments are checked before InitializeComponent, so a null argument throws
			// ArgumentNullException before any controls are built.
			if (null == application) throw new ArgumentNullException("application", Properties.Resources.NullApplicationObject);
			if (null == identicalPointPairs) throw new ArgumentNullException("identicalPointPairs", Properties.Resources.NullIdenticalPointPairsObject);

			InitializeComponent();

			//set window title and icon
			Icon = SurveyApplication.SurveyIcon;

			this.application = application;
			this.identicalPointPairs = identicalPointPairs;

			// Add context menu
			CriticalIdenticalPointsControl.dataGridCriticalIdenticalPoints.MouseDown += new MouseEventHandler(this.OnDataGridViewMouseDownClicked);
            CriticalIdenticalPointsControl.menuItemShowStationOfMainpoint.Click += new System.EventHandler(this.OnMenuItemDisplayMainClicked);
            CriticalIdenticalPointsControl.menuItemShowStationOfChildpoint.Click += new System.EventHandler(this.OnMenuItemDisplayChildClicked);

			BindToDataGridView();
			}

		#endregion

		#region Operations

		/// <summary>
		/// Binds to data grid view.
		/// </summary>
		private void BindToDataGridView()
			{
			// The grid is bound directly to the pair collection, which is what lets the menu
			// handlers cast DataBoundItem back to SurveyIdenticalPointPair.
			CriticalIdenticalPointsControl.dataGridCriticalIdenticalPoints.DataSource = this.identicalPointPairs;
			}

		/// <summary>
		/// Open a dialog with the blocks measured by this measure
		/// </summary>
		private void OpenMeasurementDialog(SurveyMeasure surveyMeasure)
			{
			// Select blocks measured
			List<long> blockFIDs = new List<long>();
			// The block list passed on holds only this measure's FID.
			blockFIDs.Add(surveyMeasure.FID);

			// The content selector value follows the session type: 0 for a geodetic network and 1
			// for a detail survey. Any other type throws NotSupportedException, which the calling
			// menu handler catches and shows in the exception dialog.
			int dialogContent;
			if (surveyMeasure.Session.Type == SurveySessionType.GeodeticNetwork)
				{
				dialogContent = 0;
				}
			else if (surveyMeasure.Session.Type == SurveySessionType.DetailSurvey)
				{
				dialogContent = 1;
				}
			else
				{
				throw new NotSupportedException("The session type of the current measure element is not supported: " + surveyMeasure.Session.Type);
				}

			// Open dialog with measurement of point
			SurveyApplication.OpenMeasurementDialogCommand.Execute(new Autodesk.Map.IM.Modules.Survey.Client.Utils.DialogContentSelector(dialogContent, surveyMeasure.SessionFID, blockFIDs), WeakSingleton<SurveyApplication>.Instance);
			}

		/// <summary>
		/// Handles the MouseDown event of the data grid.
		/// </summary>
		private void OnDataGridViewMouseDownClicked(object sender, System.Windows.Forms.MouseEventArgs e)
			{
			try
				{
				// Only a single right-click updates the stored hit test; left clicks and double
				// clicks leave it and the menu items as they were.
				if (e.Button == System.Windows.Forms.MouseButtons.Right && e.Clicks == 1)
					{
					hitTestInfo = this.CriticalIdenticalPointsControl.dataGridCriticalIdenticalPoints.HitTest(e.X, e.Y);

					// RowIndex is -1 when the click lands on a header or an empty area, so the
					// menu items that index Rows with the stored RowIndex are not offered there.
					if (hitTestInfo.RowIndex >= 0)
						{
                        CriticalIdenticalPointsControl.menuItemShowStationOfMainpoint.Visible = true;
                        CriticalIdenticalPointsControl.menuItemShowStationOfChildpoint.Visible = true;
						}
					else
						{
                        CriticalIdenticalPointsControl.menuItemShowStationOfMainpoint.Visible = false;
                        CriticalIdenticalPointsControl.menuItemShowStationOfChildpoint.Visible = false;
						}
					}
				}
			catch (Exception exception)
				{
				// Any exception is shown to the user instead of escaping the WinForms event
				// handler.
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

		private void OnMenuItemDisplayMainClicked(object sender, System.EventArgs e)
			{
			try
				{
				if (hitTestInfo != null)
					{
					// This is the row recorded by the last right-click, not the grid's current
					// selection.
					DataGridViewRow row = this.CriticalIdenticalPointsControl.dataGridCriticalIdenticalPoints.Rows[hitTestInfo.RowIndex];
					if (row != null)
						{
						SurveyIdenticalPointPair surveyIdenticalPointPair = (SurveyIdenticalPointPair)row.DataBoundItem;

						// If the pair is not an existing point, the main point's measure is
						// opened; otherwise the child point's measure is opened. A null measure
						// opens nothing.
						if (surveyIdenticalPointPair.ExistingPoint == false)
							{
							SurveyMeasure surveyMeasureMain = surveyIdenticalPointPair.OriFieldPointMain.Measure;
							if (surveyMeasureMain != null)
								{
								this.OpenMeasurementDialog(surveyMeasureMain);
								}
							}
						else
							{
							SurveyMeasure surveyMeasureChild = surveyIdenticalPointPair.FieldPointChild.Measure;
							if (surveyMeasureChild != null)
								{
								this.OpenMeasurementDialog(surveyMeasureChild);
								}
							}
						}
					}
				}
			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

		private void OnMenuItemDisplayChildClicked(object sender, System.EventArgs e)
			{
			try
				{
				if (hitTestInfo != null)
					{
					DataGridViewRow row = this.CriticalIdenticalPointsControl.dataGridCriticalIdenticalPoints.Rows[hitTestInfo.RowIndex];
					if (row != null)
						{
						SurveyIdenticalPointPair surveyIdenticalPointPair = (SurveyIdenticalPointPair)row.DataBoundItem;

						// Unlike the main-point item, this always uses the child point's measure,
						// whatever ExistingPoint is.
						SurveyMeasure surveyMeasureChild = surveyIdenticalPointPair.FieldPointChild.Measure;
						if (surveyMeasureChild != null)
							{
							this.OpenMeasurementDialog(surveyMeasureChild);
							}
						}
					}
				}
			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

		/// <summary>
		/// Closes the dialog.
		/// </summary>
		private void OnButtonCloseClicked(object sender, EventArgs e)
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
				// The help topic is shown through the SurveyApplication singleton's document
				// application.
				WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_CriticalIdenticalPoints);
				}

			catch (Exception exception)
				{
				ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}
		#endregion
		}
	}
