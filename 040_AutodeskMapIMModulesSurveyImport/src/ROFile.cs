/*
 * Drives the import of one RO file: it reads raw lines from the plug-in, turns each into an ROLine
 * and groups them so that a station line opens a new ROSession and the measurement lines after it
 * join the newest session. Control distance lines are held aside, and comment lines are kept in
 * neither list. When reading ends, the last session fetches its control values, each session is
 * imported in order, each held control distance line is parsed and inserted, and then one notice
 * is added for each unsupported control code flag that is set. State such as StationFID and the
 * control table is exposed for the lines and sessions built from this file.
 */
using System.Collections.Generic;

using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// Class that is responsible for importing a Leica construction layout "*RO" file.
    /// </summary>
    internal class ROFile
    {
        /// <summary>
        /// Import compares GetType() with these two types exactly, so a type derived from either
        /// would not match.
        /// </summary>
        private static readonly System.Type TypeCommentLine = typeof(ROCommentLine);

        private static readonly System.Type TypeControlDistanceLine = typeof(ROControlDistanceLine);

        /// <summary>
        /// Starts with one key per ROControlStrings entry, each mapped to null, and the setter lets
        /// the whole table be replaced.
        /// </summary>
        private Dictionary<string, string> controlCharsTable;

        private ROImportPlugIn roPlugin = null;

        private bool isReadEnding = false;

        private ROProjectInfo projectInfo;

        /// <summary>
        /// Constant.NullLong means there is no station yet; the first ROCoordinateLine built while
        /// it is unset inserts a station and stores the new id here.
        /// </summary>
        private long stationFID = Constant.NullLong;

        private List<ROSession> sessions = new List<ROSession>();

        /// <summary>
        /// Lines imported after all sessions and outside any session; only control distance lines
        /// are added.
        /// </summary>
        private List<ROLine> singleMeasures = new List<ROLine>();

        internal ROFile(ROImportPlugIn plugin)
        {
            roPlugin = plugin;
            controlCharsTable = InitControlCharsTable();
            projectInfo = new ROProjectInfo(plugin.ImportPressureUnit, plugin.ImportTemperatureUnit);
            // Project info messages go to the same plug-in handler as line messages, so they count
            // toward its message threshold.
            projectInfo.InsertMessageEvent += plugin.InsertMessage;                
        }

        internal ROProjectInfo ProjectInfo
        {
            get { return projectInfo; }
        }

        internal Dictionary<string, string> ControlCharsTable
        {
            get { return controlCharsTable; }
            set { controlCharsTable = value; }
        }

        internal bool IsReadEnding
        {
            get { return isReadEnding; }
            set { isReadEnding = value; }
        }

        internal ROImportPlugIn Plugin
        {
            get { return roPlugin; }
        }

        internal long StationFID
        {
            get { return stationFID; }
            set { stationFID = value; }
        }
               
        internal ROSession CurrentSession
        {
            get
            {
                // Example: with three sessions this returns sessions[2]; with none it returns
                // null.
                int sessionCount = sessions.Count;
                if (sessionCount > 0)
                    return sessions[sessionCount - 1];
                else
                    return null;
            }
        }

        /// <summary>
        /// These flags are read only by SetNotSupportedInformationMessages, which adds one notice
        /// for each flag that is true.
        /// </summary>
        internal bool IsZGControlCodeUsed { get; set; }

        internal bool IsZRControlCodeUsed { get; set; }

        internal bool IsRVControlCodeUsed { get; set; }

        internal bool IsDHControlCodeUsed { get; set; }

        internal bool IsKPControlCodeUsed { get; set; }

        private Dictionary<string, string> InitControlCharsTable()
        {
            Dictionary<string, string> testValues = new Dictionary<string, string>();

            testValues.Add(ROControlStrings.instrumentHeight, null);
            testValues.Add(ROControlStrings.distanceType, null);
            testValues.Add(ROControlStrings.verticalInfoType, null);
            testValues.Add(ROControlStrings.targetHeight, null);
            testValues.Add(ROControlStrings.lengthOffset, null);
            testValues.Add(ROControlStrings.crossOffset, null);
            testValues.Add(ROControlStrings.temperature, null);
            testValues.Add(ROControlStrings.pressure, null);

            return testValues;
        }

        /// <summary>
        /// Logic, which reads all lines in the import file and processes them.
        /// </summary>
        /// <returns>Always true</returns>
		internal virtual bool Import()
        {
            string currentLine = null;

            ROLineCreator lineCreator = new ROLineCreator(this);
			// Reading stops when the plug-in returns null or after a line that sets IsReadEnding.
			while ((currentLine = roPlugin.ReadLine()) != null)
			{
				// Plugin.CurrentLine supplies the line number that is stored in the line and used
				// in its messages and exceptions.
				ROLine importLine = lineCreator.CreateROLine(currentLine, Plugin.CurrentLine);
				// A null result adds no line, but IsReadEnding is still checked below.
				if (importLine != null)
				{
					if ((importLine.GetType() != ROFile.TypeCommentLine) && ((importLine.GetType() != ROFile.TypeControlDistanceLine)))
					{
						//eventually create a new session
						if (importLine.IsStationLine)
						{
							// A station line opens its session before it is added, so it becomes
							// the first line of that session.
							ROSession newSession = new ROSession(this);
							sessions.Add(newSession);
						}

						// a measurement needs a station, which starts the session it belongs to
						if (sessions.Count == 0)
						{
							// Example: if the first line that is neither a comment nor a control
							// distance is not a station line, sessions is still empty and the
							// import stops here.
							throw new ROFormatException(Resources.ExceptionROFormatNoStationForCurrentMeasurement0, importLine.LineNumber);
						}

						// add all lines to a session
						sessions[sessions.Count - 1].Add(importLine);
					}
					if ((importLine.GetType() == ROFile.TypeControlDistanceLine))
					{
						//local lines, which could be imported separated from sessions
						singleMeasures.Add(importLine);
					}
				}

                if (IsReadEnding)
                {
                    //file is complete imported => break while loop
                    break;
                }
			}

            // Only the newest session fetches control values in this method, and it does so before
            // any session is imported.
            if (CurrentSession != null)
                CurrentSession.FetchControlValues();

            foreach (ROSession session in sessions)
            {
                session.Import();
            }

            // Control distances are inserted after every session has been imported, and a line is
            // skipped when its Parse returns false.
            foreach (ROLine singleLine in singleMeasures)
            {
                if (singleLine.Parse())
                    singleLine.Insert();
            }

            // These notices use AddErrorMessage directly rather than InsertMessage, so they do not
            // raise the plug-in's message count or trigger its threshold exception.
            SetNotSupportedInformationMessages();

            return true;
        }

        /// <summary>
        /// Information messages about unsupported control codes in measure lines should be given to user.
        /// (Control codes ZG, ZR, RV, DH and KP are not supported; such measures are converted to new points.)
        /// </summary>
        private void SetNotSupportedInformationMessages()
        {
            if (IsZGControlCodeUsed)
            {
                roPlugin.AddErrorMessage(string.Format(Resources.ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint, "ZG", "NP"));
            }

            if (IsZRControlCodeUsed)
            {
                roPlugin.AddErrorMessage(string.Format(Resources.ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint, "ZR", "NP"));
            }

            if (IsRVControlCodeUsed)
            {
                roPlugin.AddErrorMessage(string.Format(Resources.ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint, "RV", "NP"));
            }

            if (IsDHControlCodeUsed)
            {
                roPlugin.AddErrorMessage(string.Format(Resources.ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint, "DH", "NP"));
            }

            if (IsKPControlCodeUsed)
            {
                roPlugin.AddErrorMessage(string.Format(Resources.ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint, "KP", "NP"));
            }
        }
    }
}
