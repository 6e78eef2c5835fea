/*
 * Builds the observation equation for one coordinate measured in a transformed session. It
 * evaluates the transformation at the current approximate parameters and writes the partial
 * derivatives for the point's coordinates and for the session's transformation unknowns. It then
 * returns observed minus computed. Derived classes only choose easting or northing through
 * IsEasting. The residual and the standard deviation are both multiplied by 1000.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A coordinate of a point measured in the frame of a GPS or digitised session. About the
    /// centres of gravity of the session (local c, global C):
    /// e − c_e = ΔE + sE·cos(r1)·(E − C_E) + sN·sin(r2)·(N − C_N) and
    /// n − c_n = ΔN − sE·sin(r1)·(E − C_E) + sN·cos(r2)·(N − C_N).
    /// A session without its own second rotation or scale uses the first.
    /// </summary>
    internal abstract class ModelCoordTransformationSurvey : SurveyModel
    {
        protected ModelCoordTransformationSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        /// <summary>Gets whether the model is for the easting (else for the northing).</summary>
        protected abstract bool IsEasting { get; }

        protected override double ComputeResidual(out double standardDeviation)
        {
            DatSession session = observation.Session;
            MetaSession meta = session.MetaSession;
            DatCoordinate point = observation.FromPoint.Coordinate;
            // The second arguments of ValueOr are 0 for rotations and shifts and 1 for scales,
            // which are the values of an identity transformation.
            double rot1 = ValueOr(session.ApproximateRot1, 0);
            double rot2 = session.IsRot2Used ? ValueOr(session.ApproximateRot2, rot1) : rot1;
            double scaleE = ValueOr(session.ApproximateScaleE, 1);
            double scaleN = session.IsScaleNUsed ? ValueOr(session.ApproximateScaleN, scaleE) : scaleE;
            double east = point[DatCoordinate.Axis.East] - meta.eastingGlobalCG;
            double north = point[DatCoordinate.Axis.North] - meta.northingGlobalCG;
            // Without a second rotation or north scale, their derivative terms go to the column of
            // the first rotation or east scale, so one unknown receives both terms.
            int rot2Column = session.IsRot2Used ? meta.NumberOfRotation2Position : meta.NumberOfRotation1Position;
            int scaleNColumn = session.IsScaleNUsed ? meta.NumberOfScaleNorthPosition : meta.NumberOfScaleEastPosition;
            double computed;
            if (IsEasting)
            {
                // Example: local centre 100, ΔE 2, scales 1, rotations 0, E − C_E = 10 and N − C_N
                // = 5 give 100 + 2 + 10 + 0 = 112. An observed 112.003 then returns a residual of
                // 3.
                computed = meta.eastingLocalCG + ValueOr(session.ApproximateDeltaE, 0)
                    + scaleE * System.Math.Cos(rot1) * east + scaleN * System.Math.Sin(rot2) * north;
                AddCoordinate(point, DatCoordinate.Axis.East, scaleE * System.Math.Cos(rot1));
                AddCoordinate(point, DatCoordinate.Axis.North, scaleN * System.Math.Sin(rot2));
                AddColumn(meta.NumberOfEastingPosition, 1);
                // Besides each partial derivative, rotation columns carry the factor 1000/Rho and
                // scale columns 1/1000. These factors set the units in which the rotation and
                // scale unknowns are solved.
                AddColumn(meta.NumberOfRotation1Position, -scaleE * System.Math.Sin(rot1) * east * 1000 / Rho);
                AddColumn(rot2Column, scaleN * System.Math.Cos(rot2) * north * 1000 / Rho);
                AddColumn(meta.NumberOfScaleEastPosition, System.Math.Cos(rot1) * east / 1000);
                AddColumn(scaleNColumn, System.Math.Sin(rot2) * north / 1000);
            }
            else
            {
                computed = meta.northingLocalCG + ValueOr(session.ApproximateDeltaN, 0)
                    - scaleE * System.Math.Sin(rot1) * east + scaleN * System.Math.Cos(rot2) * north;
                AddCoordinate(point, DatCoordinate.Axis.East, -scaleE * System.Math.Sin(rot1));
                AddCoordinate(point, DatCoordinate.Axis.North, scaleN * System.Math.Cos(rot2));
                AddColumn(meta.NumberOfNorthingPosition, 1);
                // Compared with the easting branch, the northing derivatives swap sine and cosine
                // as the model does. The east terms of the first rotation and scale are negative.
                AddColumn(meta.NumberOfRotation1Position, -scaleE * System.Math.Cos(rot1) * east * 1000 / Rho);
                AddColumn(rot2Column, -scaleN * System.Math.Sin(rot2) * north * 1000 / Rho);
                AddColumn(meta.NumberOfScaleEastPosition, -System.Math.Sin(rot1) * east / 1000);
                AddColumn(scaleNColumn, System.Math.Cos(rot2) * north / 1000);
            }
            standardDeviation = ObservedStandardDeviation() * 1000;
            return (ObservedValue() - computed) * 1000;
        }
    }
}
