// Stand-in for the survey module's calculation project: its settings, its sessions and field points, its calculation step and the messages and results of its last calculation.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyCalculationProject : SurveyDataObject
    {
        private SurveyCalculationProject(TBConnection connection) : base(connection)
        {
            CurrentCalculationStep = CalculationSteps.ImportMeasurementsStart;
            CalculatePlanimetry = true;
            CalculateHeights = true;
        }

        public SurveyCalculationProject(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyCalculationProject Create(TBConnection connection)
        {
            return new SurveyCalculationProject(connection);
        }

        public string Name
        {
            get { return Get<string>("Name", null); }
            set { Set("Name", value); }
        }

        /// <summary>The FID of the survey project the calculation project belongs to.</summary>
        public long ProjectFID
        {
            get { return Get("ProjectFID", long.MinValue); }
            set { Set("ProjectFID", value); }
        }

        /// <summary>The furthest calculation step the project has reached.</summary>
        public CalculationSteps CurrentCalculationStep
        {
            get { return Get("CurrentCalculationStep", CalculationSteps.ImportMeasurementsStart); }
            set { Set("CurrentCalculationStep", value); }
        }

        /// <summary>The code of the coordinate system whose reduction the calculation uses.</summary>
        public string ReductionSystemID
        {
            get { return Get<string>("ReductionSystemID", null); }
            set { Set("ReductionSystemID", value); }
        }

        public bool CalculatePlanimetry
        {
            get { return Get("CalculatePlanimetry", false); }
            set { Set("CalculatePlanimetry", value); }
        }

        public bool CalculateHeights
        {
            get { return Get("CalculateHeights", false); }
            set { Set("CalculateHeights", value); }
        }

        /// <summary>The number of planimetric observations of the last adjustment.</summary>
        public int NumberOfObservationsPlan
        {
            get { return Get("NumberOfObservationsPlan", 0); }
            set { Set("NumberOfObservationsPlan", value); }
        }

        /// <summary>The number of height observations of the last adjustment.</summary>
        public int NumberOfObservationsAlt
        {
            get { return Get("NumberOfObservationsAlt", 0); }
            set { Set("NumberOfObservationsAlt", value); }
        }

        /// <summary>The quality indicators of the last planimetric adjustment; null before one.</summary>
        public SurveyCompensationResultPlanimetry CompensationResultPlanimetry
        {
            get { return Get<SurveyCompensationResultPlanimetry>("CompensationResultPlanimetry", null); }
            set { Set("CompensationResultPlanimetry", value); }
        }

        /// <summary>The quality indicators of the last height adjustment; null before one.</summary>
        public SurveyCompensationResultAltimetry CompensationResultAltimetry
        {
            get { return Get<SurveyCompensationResultAltimetry>("CompensationResultAltimetry", null); }
            set { Set("CompensationResultAltimetry", value); }
        }

        private readonly SurveyMessages messages = new SurveyMessages();

        /// <summary>The messages of the project's last calculation (kept with this object, not stored).</summary>
        public SurveyMessages Messages
        {
            get { return messages; }
        }

        private SurveySessions sessions;

        private SurveyTachymeterStations sessionsTachymeter;

        private SurveyGPSSessions sessionsGPS;

        private SurveyFieldPoints fieldPoints;

        private SurveySession moveablePointsSession;

        /// <summary>The sessions of the project, loaded on first use and kept until the cache is reset.</summary>
        public SurveySessions Sessions
        {
            get { return sessions ?? (sessions = new SurveySessions(Connection, this)); }
        }

        /// <summary>The tachymeter stations of the project.</summary>
        public SurveyTachymeterStations SessionsTachymeter
        {
            get { return sessionsTachymeter ?? (sessionsTachymeter = new SurveyTachymeterStations(Connection, this)); }
        }

        /// <summary>The GPS (transformation) sessions of the project.</summary>
        public SurveyGPSSessions SessionsGPS
        {
            get { return sessionsGPS ?? (sessionsGPS = new SurveyGPSSessions(Connection, this)); }
        }

        /// <summary>The field points the project's sessions stand on or measure to.</summary>
        public SurveyFieldPoints FieldPoints
        {
            get { return fieldPoints ?? (fieldPoints = new SurveyFieldPoints(Connection, this)); }
        }

        public bool IsFieldPointsLoaded
        {
            get { return fieldPoints != null; }
        }

        /// <summary>The session holding the project's moveable fix point measures; made (and stored) on first use.</summary>
        public SurveySession MoveablePointsSession
        {
            get
            {
                if (moveablePointsSession == null)
                {
                    long fid = Get("MoveablePointSessionFID", long.MinValue);
                    if (fid != long.MinValue && Exists<SurveySession>(Connection, fid))
                    {
                        moveablePointsSession = new SurveySession(Connection, fid);
                    }
                    else
                    {
                        moveablePointsSession = SurveySession.Create(Connection, false, SurveySessionType.MoveablePoint);
                        moveablePointsSession.ProjectFID = FID;
                        moveablePointsSession.Save();
                        Set("MoveablePointSessionFID", moveablePointsSession.FID);
                    }
                }

                return moveablePointsSession;
            }
        }

        public long MoveablePointSessionFID()
        {
            return MoveablePointsSession.FID;
        }

        /// <summary>The observation groups (accuracy groups) of the project.</summary>
        public IList<SurveyObservationGroup> ObservationGroups
        {
            get { return Select<SurveyObservationGroup>(Connection, g => g.ProjectFID == FID); }
        }

        public override string Error
        {
            get
            {
                if (string.IsNullOrEmpty(Name))
                {
                    return "The calculation project has no name.";
                }

                return !CalculatePlanimetry && !CalculateHeights ? "The calculation project calculates neither planimetry nor heights." : null;
            }
        }

        /// <summary>Forgets the loaded sessions, stations and field points; they are loaded again on next use.</summary>
        public void ResetCache()
        {
            sessions = null;
            sessionsTachymeter = null;
            sessionsGPS = null;
            fieldPoints = null;
            moveablePointsSession = null;
        }

        public void ResetFieldPointCache()
        {
            fieldPoints = null;
        }

        public void ResetMoveablePointSessionCache()
        {
            moveablePointsSession = null;
        }

        /// <summary>Discards the calculation results: the project goes back to the step after its import.</summary>
        public void ResetCalculationStep()
        {
            ClearResults();
            CurrentCalculationStep = CalculationSteps.ImportMeasurementsStart;
        }

        /// <summary>Discards the results from the identical point search on: the approximation stays.</summary>
        public void ResetToIdenticalPointStep()
        {
            ClearResults();
            if (CurrentCalculationStep > CalculationSteps.ApproximationSucceed)
            {
                CurrentCalculationStep = CalculationSteps.ApproximationSucceed;
            }
        }

        private void ClearResults()
        {
            CompensationResultPlanimetry = null;
            CompensationResultAltimetry = null;
            NumberOfObservationsPlan = 0;
            NumberOfObservationsAlt = 0;
            Messages.Clear();
        }

        /// <summary>Goes back to the stored values and forgets the loaded lists.</summary>
        public void Reload()
        {
            Reset();
            ResetCache();
        }

        /// <summary>A new project with the same settings (not the results); it is stored by Save.</summary>
        public object Clone()
        {
            SurveyCalculationProject copy = Create(Connection);
            copy.Name = Name;
            copy.ProjectFID = ProjectFID;
            copy.ReductionSystemID = ReductionSystemID;
            copy.CalculatePlanimetry = CalculatePlanimetry;
            copy.CalculateHeights = CalculateHeights;
            return copy;
        }

        public void SaveInTransaction()
        {
            Save();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>The sequence number for the next session of the project: one above its highest so far.</summary>
        public static long NextSessionSeq(TBConnection connection, long fidProject)
        {
            long highest = 0;
            foreach (SurveySession session in SurveyDataObject.Select<SurveySession>(connection, s => s.ProjectFID == fidProject))
            {
                if (session.Ordering > highest)
                {
                    highest = session.Ordering;
                }
            }

            return highest + 1;
        }
    }
}
