/*
 * Approximates positions and heights of a survey project, choosing the parts by the Determinations
 * value. CalculateApproximation runs planimetry before altimetry; both work on the shared
 * ProProject and record their results in its ApproximatedCoordinates list and its
 * approximationHorizontalDone and approximationVerticalDone flags. Planimetry reduces distances,
 * refreshes the session measures, then repeats passes and may switch implementation once.
 * Altimetry repeats passes with the strict rules only.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// Drives the approximation of a project: positions first with the strict rules
    /// (<see cref="SafeApproximationImp"/>), then, where those get stuck, with the less strict ones
    /// (<see cref="UnSafeApproximationImp"/>); heights after that. Each part repeats its passes
    /// while a pass solves more sessions, and ends with one adjustment iteration that refines the
    /// approximate values.
    /// </summary>
    internal class Approximation
    {
        private readonly Determinations determination;

        private readonly ProProject project;

        internal Approximation(Determinations determination, ProProject project)
        {
            this.determination = determination;
            this.project = project;
        }

        /// <summary>
        /// True unless the determination is one of the two altimetry-only values, so
        /// PlanimetryAltimetryWithDistanceReduction makes both this and IsAltimetry true.
        /// </summary>
        private bool IsPlanimetry
        {
            get
            {
                return determination != Determinations.AltimetryWithDistanceReduction
                    && determination != Determinations.AltimetryWithoutDistanceReduction;
            }
        }

        private bool IsAltimetry
        {
            get
            {
                return determination != Determinations.PlanimetryWithDistanceReduction
                    && determination != Determinations.PlanimetryWithoutDistanceReduction;
            }
        }

        /// <summary>
        /// Only the three WithDistanceReduction values reduce; the planimetry step still calls the
        /// reduction with false otherwise.
        /// </summary>
        private bool IsDistanceReduction
        {
            get
            {
                return determination == Determinations.PlanimetryWithDistanceReduction
                    || determination == Determinations.AltimetryWithDistanceReduction
                    || determination == Determinations.PlanimetryAltimetryWithDistanceReduction;
            }
        }

        internal void CalculateApproximation()
        {
            // Planimetry goes first so that, in a combined determination, its list of approximated
            // points is the one kept by CalculateAltimetry.
            if (IsPlanimetry)
            {
                CalculatePlanimetry();
            }
            if (IsAltimetry)
            {
                CalculateAltimetry();
            }
        }

        private void CalculatePlanimetry()
        {
            ApproximationImp approximation = new SafeApproximationImp(project);
            // Must precede the session measure update and the passes, which use the reduced
            // distances.
            approximation.DistanceReductionPlanimetry(IsDistanceReduction);
            // The session measures take the distances as just reduced.
            foreach (DatSession session in project.Sessions)
            {
                session.UpdateSessionMeasures();
            }

            ApproximationCalculationStatus status = Repeat(approximation.CalculatePlanimetry);
            // Only ChangeToUnsafe switches implementation; afterwards status is the last status of
            // the unsafe passes, and ManageApproximatedTransParam, CalculateIntersection and
            // CalculatePlanimetryCompensation are called on the unsafe object.
            if (status == ApproximationCalculationStatus.ChangeToUnsafe)
            {
                approximation = new UnSafeApproximationImp(project);
                status = Repeat(approximation.CalculatePlanimetry);
            }
            // Run whatever the final status is, before the approximated points are collected.
            approximation.ManageApproximatedTransParam();
            approximation.CalculateIntersection();

            project.ApproximatedCoordinates = ApproximatedCoordinates(false);
            // Points are listed even after an unfinished run, but the done flag and the
            // compensation need AllFinished.
            if (status == ApproximationCalculationStatus.AllFinished)
            {
                project.approximationHorizontalDone = true;
                approximation.CalculatePlanimetryCompensation();
            }
        }

        private void CalculateAltimetry()
        {
            ApproximationImp approximation = new SafeApproximationImp(project);
            ApproximationCalculationStatus status = Repeat(approximation.CalculateAltimetry);
            // Set here only when planimetry did not run, as planimetry always stores a list,
            // possibly empty.
            if (project.ApproximatedCoordinates == null)
            {
                project.ApproximatedCoordinates = ApproximatedCoordinates(true);
            }
            if (status == ApproximationCalculationStatus.AllFinished)
            {
                project.approximationVerticalDone = true;
                approximation.CalculateAltimetryCompensation();
            }
        }

        /// <summary>Runs passes while they report progress; returns the status of the last one.</summary>
        private static ApproximationCalculationStatus Repeat(System.Func<ApproximationCalculationStatus> pass)
        {
            ApproximationCalculationStatus status;
            do
            {
                // Any status other than Continue, such as ChangeToUnsafe or AllFinished, ends the
                // loop.
                status = pass();
            }
            while (status == ApproximationCalculationStatus.Continue);
            return status;
        }

        /// <summary>Gets the points that are not fixed and have an approximate position (or height).</summary>
        private List<DatCoordinate> ApproximatedCoordinates(bool heights)
        {
            List<DatCoordinate> result = new List<DatCoordinate>();
            foreach (DatCoordinate coordinate in project.Coordinates.Values)
            {
                // For heights, a point with a fixed position but an approximated, unfixed height
                // is included; for positions, the height flags are ignored.
                if (heights ? !coordinate.IsAltimetryFixed && coordinate.IsAltimetryApproximated
                            : !coordinate.IsFixed && coordinate.IsApproximated)
                {
                    result.Add(coordinate);
                }
            }
            return result;
        }
    }
}
