// Stand-in for the survey module's observation group: the observations of one kind and instrument in a calculation project, with their a priori and adjusted accuracy.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyObservationGroup : SurveyDataObject
    {
        private SurveyObservationGroup(TBConnection connection) : base(connection)
        {
        }

        public SurveyObservationGroup(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyObservationGroup Create(TBConnection connection, SurveyCalculationProject project, SurveyObservationGroupType type, long instrumentFid)
        {
            var group = new SurveyObservationGroup(connection);
            group.ProjectFID = project.FID;
            group.Type = type;
            group.InstrumentFID = instrumentFid;
            return group;
        }

        /// <summary>The kinds of observation a group gathers.</summary>
        public enum SurveyObservationGroupType
        {
            Distance = 1,
            HorizontalAngle = 2,
            VerticalAngle = 3,
            TrigonometricalHeightDifference = 4,
            Centering = 5,
            GnssPosition = 6,
            GnssHeight = 7,
            Levelling = 8,
            ControlSurveyDistance = 9
        }

        public long ProjectFID
        {
            get { return Get("ProjectFID", long.MinValue); }
            set { Set("ProjectFID", value); }
        }

        /// <summary>The instrument of the group; long.MinValue for coordinate (transformation) groups.</summary>
        public long InstrumentFID
        {
            get { return Get("InstrumentFID", long.MinValue); }
            set { Set("InstrumentFID", value); }
        }

        public SurveyObservationGroupType Type
        {
            get { return Get("Type", (SurveyObservationGroupType)0); }
            set { Set("Type", value); }
        }

        public bool Active
        {
            get { return Get("Active", true); }
            set { Set("Active", value); }
        }

        /// <summary>The a priori standard deviation of the group's observations.</summary>
        public double StandardDeviation
        {
            get { return Get("StandardDeviation", double.MinValue); }
            set { Set("StandardDeviation", value); }
        }

        /// <summary>The constant part of a distance accuracy.</summary>
        public double StandardDeviation1
        {
            get { return Get("StandardDeviation1", double.MinValue); }
            set { Set("StandardDeviation1", value); }
        }

        public double StandardDeviation2
        {
            get { return Get("StandardDeviation2", double.MinValue); }
            set { Set("StandardDeviation2", value); }
        }

        /// <summary>The part of a distance accuracy that grows with the distance (ppm).</summary>
        public double StandardDeviation3
        {
            get { return Get("StandardDeviation3", double.MinValue); }
            set { Set("StandardDeviation3", value); }
        }

        /// <summary>The a posteriori standard deviation of unit weight of the last adjustment.</summary>
        public double SoComp
        {
            get { return Get("SoComp", double.MinValue); }
            set { Set("SoComp", value); }
        }

        public int ObservationsCount
        {
            get { return Get("ObservationsCount", 0); }
            set { Set("ObservationsCount", value); }
        }
    }
}
