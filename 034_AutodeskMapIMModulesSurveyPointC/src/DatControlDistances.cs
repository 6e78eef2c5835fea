/*
 * Keeps a project's control distances keyed by their own ID and checks them before a calculation.
 * Add takes the key from the distance itself, so its ID must be set first. Validate visits every
 * entry and posts one error message to the owning project for each faulty distance instead of
 * throwing.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;
    using System.Globalization;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Util;

    /// <summary>The control distances of a project, by ID.</summary>
    internal class DatControlDistances : DictionaryCollectionBase<long, DatControlDistance>
    {
        /// <summary>
        /// The owning project, used by Validate to look up points and to collect messages.
        /// </summary>
        private readonly ProProject project;

        internal DatControlDistances(ProProject parentProject)
        {
            project = parentProject ?? throw new ArgumentNullException("parentProject");
        }

        internal DatControlDistance this[long key]
        {
            get { return base[key]; }
        }

        /// <summary>Adds a control distance; one without ID (-1) is refused.</summary>
        internal void Add(DatControlDistance controlDistance)
        {
            if (controlDistance == null)
            {
                throw new ArgumentNullException("controlDistance");
            }
            // -1 is the ID a new DatControlDistance starts with, so a distance that was never
            // given an ID is refused.
            if (controlDistance.ID == -1)
            {
                throw new DatControlDistanceObjectException();
            }
            Add(controlDistance.ID, controlDistance);
        }

        internal bool Contains(long id)
        {
            return ContainsKey(id);
        }

        internal void Remove(long id)
        {
            base.Remove(id);
        }

        /// <summary>
        /// Checks that every control distance has a measured distance and that its points belong to
        /// the project; each fault is posted to the project as an error message.
        /// </summary>
        internal bool Validate()
        {
            bool valid = true;
            foreach (DatControlDistance controlDistance in Values)
            {
                // Only the first failed check is reported for a distance, in the order Distance,
                // FromPoint, ToPoint.
                string property = null;
                if (double.IsNaN(controlDistance.Distance.data) || controlDistance.Distance.unit == null)
                {
                    property = "Distance";
                }
                else if (controlDistance.IsFromPoint && project.GetCoordinate(controlDistance.FromPoint.ID) != controlDistance.FromPoint)
                {
                    property = "FromPoint";
                }
                else if (controlDistance.IsToPoint && project.GetCoordinate(controlDistance.ToPoint.ID) != controlDistance.ToPoint)
                {
                    property = "ToPoint";
                }
                // For example, distance 12 whose ToPoint is a copy of the project's point yields a
                // message naming 12 and "ToPoint".
                if (property != null)
                {
                    CalculationMessage message = new CalculationMessage(MessageLevel.Error, String.Format(CultureInfo.CurrentCulture,
                        Resources.Ex_DatControlDistance_object_is_not_valid__0__1_, controlDistance.ID, property));
                    message.InsertElements(controlDistance.ID, ElementType.ControlDistanceMeasure);
                    project.InsertMessage(message);
                    // The loop goes on, so every faulty distance gets its own message.
                    valid = false;
                }
            }
            return valid;
        }
    }
}
