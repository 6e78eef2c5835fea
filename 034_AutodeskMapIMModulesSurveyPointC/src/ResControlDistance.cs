#region Using Directives
using System;
using JetBrains.Annotations;

using Autodesk.Map.IM.Collections;
using Autodesk.Map.IM.Data;

// Using Map 3D SDK - Exception
using Autodesk.Map.IM.Exception;

using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
#endregion

namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>Result of calculation for status of control distances</summary>
    public class ResControlDistance
    {
        #region Private fields
        
        /// <summary>The id of the control distance</summary>
        private long id;

        /// <summary>Gets the FS value (after calculation).<para/></summary>
        private double fsValue;

        /// <summary>Gets the result type of the from point</summary>
        private ControlDistanceResultType fromPointResultType;

        /// <summary>Gets the result type of the end point</summary>
        private ControlDistanceResultType toPointResultType;

        /// <summary>Measure in the database linked to with this result.<para/></summary>
        [NotNull] private DatControlDistance controlDistance;

        #endregion
        
        #region Internal constructors
        
        /// <summary>
        ///   Initializes a new instance of the <see cref="ResControlDistance"/> class.<para/>
        /// </summary>
        /// <param name="controlDistance">The control distance.<para/></param>
        /// <exception cref="System.ArgumentNullException">controlDistance</exception>
        internal ResControlDistance([NotNull] DatControlDistance controlDistance)
        {
            // The assignment and the null test happen in one expression, so the field is set
            // before the check; a null argument throws before any other field is touched.
            if ((this.controlDistance = controlDistance) == null) throw new ArgumentNullException("controlDistance");
            id = controlDistance.ID;
            // NaN marks "not yet calculated" so callers can tell a missing FS value from a real
            // zero.
            fsValue = Double.NaN;
            // Both point statuses start as None until the calculation assigns a result.
            fromPointResultType = ControlDistanceResultType.None;
            toPointResultType = ControlDistanceResultType.None;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResControlDistance"/> class.
        /// </summary>
        internal ResControlDistance()
        {
            // An id of -1 marks a result with no linked control distance; the control distance
            // field stays null on this path.
            id = -1;
            fsValue = Double.NaN;
            fromPointResultType = ControlDistanceResultType.None;
            toPointResultType = ControlDistanceResultType.None;
        }

        #endregion

        #region Public properties
        
        /// <summary>
        ///   Gets the control distance.<para/>
        /// </summary>
        /// <value>The control distance.<para/></value>
        public DatControlDistance ControlDistance
        {
            get { return controlDistance; }
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public long Id
        {
            get { return id; }
            internal set { id = value; }
        }

        /// <summary>
        ///   Gets or sets the F s value.<para/>
        /// </summary>
        /// <value>The F s value.<para/></value>
        public double FsValue
        {
            get { return fsValue; }
            internal set { fsValue = value; }
        }

        /// <summary>
        ///   Gets the type of the result from point.<para/>
        /// </summary>
        /// <value>The type of the result from point.<para/></value>
        public ControlDistanceResultType FromPointResultType
        {
            get { return fromPointResultType; }
            internal set { fromPointResultType = value; }
        }

        /// <summary>
        ///   Gets the type of the result to point.<para/>
        /// </summary>
        /// <value>The type of the result to point.<para/></value>
        public ControlDistanceResultType ToPointResultType
        {
            get { return toPointResultType; }
            internal set { toPointResultType = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        ///   Determines whether the specified object is equal to the current object.<para/>
        /// </summary>
        /// <param name="obj">The object to compare with the current object.<para/></param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false. <para/></returns>
        public override bool Equals(Object obj)
        {
            // Equality rests on Id alone, so two results built without a control distance, both
            // with id -1, compare equal.
            if (obj == null || !(obj is ResControlDistance))
                return false;
            ResControlDistance resCoDis = (ResControlDistance)obj;
            if (resCoDis.Id != id) return false;
            return true;
        }

        #endregion

        #region Public overriden methods

        /// <summary>
        ///   Returns a hash code for this instance.<para/>
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.<para/></returns>
        public override int GetHashCode()
        {
            // The hash comes from Id, matching Equals, so equal instances give the same hash
            // code.
            return id.GetHashCode();
        }

        #endregion
    }
}
