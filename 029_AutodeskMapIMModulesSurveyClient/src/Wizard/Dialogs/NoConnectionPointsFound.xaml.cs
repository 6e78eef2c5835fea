/*
 * Shows a dialog listing survey points that have no connecting point, together with a title giving
 * how many such points there are out of the total. The constructor sorts the given list in place,
 * builds the XAML content, binds it to the survey application's data object and fills in the title
 * text. The sorted list is exposed through a property, and the close button closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Collections.Generic.Comparers;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for NoConnectionPointsFound.xaml
    /// </summary>
    internal partial class NoConnectionPointsFound
    {
        private readonly List<SurveyConnectingPointMeta> pointsWithNoConnectingPoint;
        private readonly int totalConnectedPoints;

        internal NoConnectionPointsFound(List<SurveyConnectingPointMeta> pointsWithNoConnectingPoint, int totalConnectedPoints)
        {
            if (pointsWithNoConnectingPoint != null)
            {
                this.totalConnectedPoints = totalConnectedPoints;
                this.pointsWithNoConnectingPoint = pointsWithNoConnectingPoint;
                // Null entries sort before non-null ones, and entries with a null Identifier sort
                // before those that have one; otherwise
                // StringNumericComparer.CurrentCultureIgnoreCase decides. The field refers to the
                // caller's list, so the caller sees the new order too.
                this.pointsWithNoConnectingPoint.Sort((x, y) =>
                                                      x != null
                                                          ? y != null
                                                                ? x.Identifier != null
                                                                      ? y.Identifier != null
                                                                            ? StringNumericComparer.CurrentCultureIgnoreCase.Compare(x.Identifier, y.Identifier)
                                                                            : 1
                                                                      : y.Identifier != null ? -1 : 0
                                                                : 1
                                                          : y != null ? -1 : 0);
                InitializeComponent();
                // XAML bindings in this window resolve against the application's DataObject.
                DataContext = SurveyApplication.DataObject;
                Icon = SurveyApplication.SurveyIcon;
                // The second number is the total point count, e.g. 3 unconnected and 7 connected
                // give the arguments 3 and 10.
                NoConnectionPointsFoundTitle.Text = string.Format(Properties.Resources.NoReferencePointFound, this.pointsWithNoConnectingPoint.Count, this.pointsWithNoConnectingPoint.Count + this.totalConnectedPoints);
            }
        }

        public SurveyApplication SurveyApplication
        {
            // Each read returns whatever instance WeakSingleton currently holds.
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }

        /// <summary>
        /// Returns the same list instance passed in, already sorted.
        /// </summary>
        public List<SurveyConnectingPointMeta> PointsWithNoConnectingPoint
        {
            get { return pointsWithNoConnectingPoint; }
        }

        private void OnCloseClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                Close();
            }
            catch(Exception ex)
            {
                // A failure while closing is shown in a dialog rather than thrown to the caller.
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
    }
}
