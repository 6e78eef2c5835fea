/*
 * Turns a list of survey message elements into context menu items that open the dialog for
 * whatever each element refers to. For each element the converter loads the related record through
 * the SurveyApplication's TBConnection and follows links such as measure element to measure to
 * session. It then builds a MenuItem whose Command and DialogContentSelector parameter tell the
 * application which dialog page and which features to show. Int64.MinValue marks a missing ID, and
 * an element whose chain hits it adds no item. Unsupported element kinds and record types are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using System.Windows.Controls;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using System.Reflection;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Tools.Localization;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    [Obfuscation(Exclude=true)]
    class MsgElement2MenuItemConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a SurveyMessageElements, or one that is empty, is returned
            // unchanged and yields no generated menu.
            SurveyMessageElements elements = value as SurveyMessageElements;
            if (elements != null && elements.Count > 0)
            {
                // The shared application instance supplies the database connection and the
                // commands' target. It is dereferenced without a null check, so it must exist
                // before the binding runs.
                SurveyApplication app = WeakSingleton<SurveyApplication>.Instance;
                // The capacity is only a starting size: one element can add zero, one or two
                // items.
                List<MenuItem> items = new List<MenuItem>(elements.Count);

                foreach (SurveyMessageElement element in elements)
                {
                    switch (element.Type)
                    {
                        case SurveyMessageElement.SurveyMessageElementType.FieldPointElement:

                            // Each field point element loads its point and then switches to the
                            // main point, so the coordinate dialogs open for the main point's FID.
                            SurveyFieldPoint fieldPoint = new SurveyFieldPoint(app.DataObject.TBConnection, element.ID);

                            if (!fieldPoint.IsMainPoint)
                            {
                                fieldPoint = fieldPoint.MainPoint;
                            }
                            // show configuration only if main point is not computed based on e.g. measurements
                            int? planiDialogType = null;
                            // Planimetry codes are Coordinates 0, FixPoint 1 and Change 2;
                            // altimetry uses 3, 4 and 5 for the same calc types. Any other calc
                            // type leaves the code null and suppresses that item.
                            switch (fieldPoint.PlaniType)
                            {
                                case PointCalcType.Coordinates:
                                    planiDialogType = 0;
                                    break;
                                case PointCalcType.Change:
                                    planiDialogType = 2;
                                    break;
                                case PointCalcType.FixPoint:
                                    planiDialogType = 1;
                                    break;
                            }

                            int? altiDialogType = null;
                            switch (fieldPoint.AltiType)
                            {
                                case PointCalcType.Coordinates:
                                    altiDialogType = 3;
                                    break;
                                case PointCalcType.Change:
                                    altiDialogType = 5;
                                    break;
                                case PointCalcType.FixPoint:
                                    altiDialogType = 4;
                                    break;
                            }
                            // The same single-FID list goes to both the planimetry selector and
                            // the altimetry selector.
                            List<long> fidstmp = new List<long>(1);
                            fidstmp.Add(fieldPoint.FID);

                            // Example: a main point with PlaniType Change and AltiType Coordinates
                            // yields two items, with codes 2 and 3.
                            if (planiDialogType != null)
                            {
                                MenuItem item = new MenuItem();
                                item.Header = Resources.ContextMenuItemCoordinatePlanimetry;
                                item.Command = SurveyApplication.OpenCoordinateDialogCommand;
                                item.CommandTarget = app;
                                item.CommandParameter = new DialogContentSelector((int)planiDialogType,
                                                                                     fidstmp);
                                items.Add(item); 
                            }

                            if (altiDialogType != null)
                            {
                                MenuItem item = new MenuItem();
                                item.Header = Resources.ContextMenuItemCoordinateAltimetry;
                                item.Command = SurveyApplication.OpenCoordinateDialogCommand;
                                item.CommandTarget = app;
                                item.CommandParameter = new DialogContentSelector((int)altiDialogType, fidstmp);
                                items.Add(item);
                            }
                            break;
                        case SurveyMessageElement.SurveyMessageElementType.MeasureElement:

                            // Each step of the measure chain (element ID, then measure FID, then
                            // session FID) is checked against the missing-ID marker before the
                            // next record is loaded.
                            if (element.ID != Int64.MinValue)
                            {
                                SurveyMeasureElement measureElement = new SurveyMeasureElement(app.DataObject.TBConnection, element.ID);

                                if (measureElement.MeasureFID != Int64.MinValue)
                                {
                                    SurveyMeasure measure = new SurveyMeasure(app.DataObject.TBConnection, measureElement.MeasureFID);

                                    if (measure.SessionFID != Int64.MinValue)
                                    {
                                        SurveySession session = new SurveySession(app.DataObject.TBConnection, measure.SessionFID);

                                        // Only scaling wheel and tachymeter station sessions
                                        // produce an item; orientation side stations and other
                                        // types add nothing.
                                        switch (session.Type)
                                        {
                                            case SurveySessionType.ScalingwheelStation:
                                            case SurveySessionType.TachymeterStation:
                                                MenuItem item = new MenuItem();
                                                // The header combines the localized measure element
                                                // type with the identifier of the measure's field
                                                // point.
                                                string enumString = EnumLocalize.GetEnumDescription(measureElement.Type);
                                                item.Header = String.Format(Resources.ContextMenuItemMeasureToPoint,
                                                    enumString,
                                                    measure.FieldPoint.Identifier);
                                                item.Command = SurveyApplication.OpenMeasurementDialogCommand;
                                                item.CommandTarget = app;

                                                int sessiontype;
                                                // Code 1 selects the tachymeter page and 0 the
                                                // scaling wheel page, the same codes the Session
                                                // case uses below.
                                                if (session.Type == SurveySessionType.TachymeterStation)
                                                {
                                                    sessiontype = 1;
                                                }
                                                else
                                                {
                                                    //ScalingWheelstation
                                                    sessiontype = 0;
                                                }
                                                List<long> fidsliste1 = new List<long>(1);
                                                fidsliste1.Add(measure.FID);

                                                // The selector carries the session FID and the
                                                // single measure FID so the dialog opens that
                                                // session on that measure.
                                                item.CommandParameter = new DialogContentSelector(sessiontype,
                                                                                                     session.FID,
                                                                                                     fidsliste1);

                                                items.Add(item);

                                                break;
                                            case SurveySessionType.OrientationSideStation:
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                        // A control distance uses the two-argument selector with the Control tab
                        // value and the distance's own FID, with no session.
                        case SurveyMessageElement.SurveyMessageElementType.ControlDistanceElement:
                            if (element.ID != Int64.MinValue)
                            {
                                SurveyControlDistance controlDist =
                                    new SurveyControlDistance(app.DataObject.TBConnection, element.ID);
                                MenuItem item = new MenuItem();
                                item.Header = String.Format(Resources.ContextMenuItemControlDistanceMeasureFromPointToPoint,
                                                            controlDist.FromIdentifier,
                                                            controlDist.ToIdentifier);
                                item.Command = SurveyApplication.OpenMeasurementDialogCommand;
                                item.CommandTarget = app;

                                int sessiontype = (int)TabName.Control;
                                List<long> fidsliste2 = new List<long>(1);
                                fidsliste2.Add(controlDist.FID);

                                item.CommandParameter = new DialogContentSelector(sessiontype,
                                                                                     fidsliste2);
                                items.Add(item);
                            }
                            break;
                        // This item gets a header and a target but no Command, so it appears in
                        // the menu without opening a dialog.
                        case SurveyMessageElement.SurveyMessageElementType.InsufficientRefFrameElement:
                            {
                                MenuItem item = new MenuItem();
                                item.Header = Resources.ContextMenuItemOther;
                                item.CommandTarget = app;
                                items.Add(item);
                            } break;
                        // Like the previous case, this item has no Command and only shows its
                        // header.
                        case SurveyMessageElement.SurveyMessageElementType.ReferenceFrameElement:
                            {
                                MenuItem item = new MenuItem();
                                item.Header = Resources.ContextMenuItemReferenceFrame;
                                item.CommandTarget = app;
                                items.Add(item);
                            } break;
                        // Session elements open the measurement dialog on the whole session,
                        // passing null instead of a FID list.
                        case SurveyMessageElement.SurveyMessageElementType.Session:
                            if (element.ID != Int64.MinValue)
                            {
                                SurveySession session = new SurveySession(app.DataObject.TBConnection, element.ID);
                                switch (session.Type)
                                {
                                    case SurveySessionType.ScalingwheelStation:
                                    {
                                        string enumString;
                                        // For a scaling wheel session the header names the linked
                                        // field point when there is one, and otherwise uses the
                                        // session name.
                                        if (session.FieldPointFID != Int64.MinValue)
                                        {
                                            enumString = String.Format(Resources.ContextMenuItemMsgTachymeterStation, session.FieldPoint.Identifier);
                                        }
                                        else
                                        {
                                            enumString = String.Format(Resources.ContextMenuItemMsgSession,
                                                                       session.IntelsenseName);
                                        }
                                        MenuItem item = new MenuItem();
                                        item.Header = enumString;
                                        item.Command = SurveyApplication.OpenMeasurementDialogCommand;
                                        item.CommandTarget = app;
                                        // Code 0 opens the scaling wheel page for this session.
                                        item.CommandParameter = new DialogContentSelector(0, session.FID, null);
                                        items.Add(item);
                                    } break;
                                    case SurveySessionType.TachymeterStation:
                                    {
                                        MenuItem item = new MenuItem();
                                        item.Header = String.Format(Resources.ContextMenuItemMsgSession,
                                                                    session.IntelsenseName);
                                        item.Command = SurveyApplication.OpenMeasurementDialogCommand;
                                        item.CommandTarget = app;
                                        // Code 1 opens the tachymeter page; other session types
                                        // add no item.
                                        item.CommandParameter = new DialogContentSelector(1, session.FID, null);
                                        items.Add(item);
                                    } break;
                                }
                            }
                            break;
                        // NA elements have nothing to open and add no item.
                        case SurveyMessageElement.SurveyMessageElementType.NA: break;
                    }
                }
                // The list is returned even when no element produced an item, so a non-empty input
                // never yields the original value.
                return items;
            }
            return value;
        }

        /// <summary>
        /// Only the forward conversion does any work; the value is handed back unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        #endregion
    }
}
