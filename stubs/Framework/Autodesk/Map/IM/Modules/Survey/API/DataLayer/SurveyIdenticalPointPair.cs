// Stand-in for the survey module's pair of points found identical whose identity is doubtful: two measured field points, or a measured point and an existing point.
using System;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyIdenticalPointPair
    {
        /// <param name="main">The main point of the pair with the measurement that determines it.</param>
        /// <param name="child">The other point with its measurement.</param>
        /// <param name="existingPoint">True when the main point is an existing point of the documents, not a measured one.</param>
        public SurveyIdenticalPointPair(MeasuredPoint main, MeasuredPoint child, bool existingPoint)
        {
            OriFieldPointMain = main;
            FieldPointChild = child;
            ExistingPoint = existingPoint;
        }

        public bool ExistingPoint { get; }

        public MeasuredPoint OriFieldPointMain { get; }

        public MeasuredPoint FieldPointChild { get; }

        public string MainIdentifier => OriFieldPointMain.FieldPoint.Identifier;

        public double MainE => OriFieldPointMain.FieldPoint.E;

        public double MainN => OriFieldPointMain.FieldPoint.N;

        public double MainH => OriFieldPointMain.FieldPoint.H;

        public string ChildIdentifier => FieldPointChild.FieldPoint.Identifier;

        public double ChildE => FieldPointChild.FieldPoint.E;

        public double ChildN => FieldPointChild.FieldPoint.N;

        public double ChildH => FieldPointChild.FieldPoint.H;

        /// <summary>The horizontal distance between the two points.</summary>
        public double DistancePoints => Math.Sqrt(Math.Pow(MainE - ChildE, 2) + Math.Pow(MainN - ChildN, 2));

        /// <summary>A field point with the measurement that determines it (null for an existing point).</summary>
        public class MeasuredPoint
        {
            public MeasuredPoint(SurveyFieldPoint fieldPoint, SurveyMeasure measure)
            {
                FieldPoint = fieldPoint;
                Measure = measure;
            }

            public SurveyFieldPoint FieldPoint { get; }

            public SurveyMeasure Measure { get; }
        }
    }
}
