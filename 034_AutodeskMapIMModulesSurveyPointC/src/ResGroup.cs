#region Using Directives
using System;
#endregion

namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>Result of calculation for Groups after calculation with least square methods.<para/></summary>
    public class ResGroup
    {
        #region Private fields
        /// <summary>  Number of observations (n-u)  <para/></summary>
        private int observationsCount;

        /// <summary> Standard deviation for the group .<para/></summary>
        private double standardDeviation;

        /// <summary>  Compensated group variance factor.<para/></summary>
        private double compensatedS0Value;

        /// <summary>  Redundance fraction.<para/></summary>
        private double redundanceFraction;

        /// <summary>  Test quotient (w/r).<para/></summary>
        private double quotient;

        /// <summary>  Chi square distribution.<para/></summary>
        private double chiSqProbability;

        /// <summary>   Id of datGroup. <para/></summary>
        private long groupID;

        /// <summary> Type of datGroup.<para/></summary>
        private DatTypeGroup type;

        #endregion

        #region Internal constructors

        internal ResGroup()
        {
            // -1 marks the count as not yet set, since a real count of redundant observations is
            // never negative.
            observationsCount = -1;
            // NaN stands for "not calculated" in every statistic, so a group skipped by the
            // adjustment keeps no misleading zero.
            standardDeviation = Double.NaN;
            compensatedS0Value = Double.NaN;
            redundanceFraction = Double.NaN;
            quotient = Double.NaN;
            chiSqProbability = Double.NaN;
            // A group id of -1 and type NOTHING together mark a result not yet tied to a group.
            groupID = -1;
            type = DatTypeGroup.NOTHING;
        }
        #endregion

        #region Public properties

        /// <summary>
        ///   Gets or sets the number of observations (n-u).<para/>
        /// </summary>
        /// <value>The number of observations (n-u).<para/></value>
        public int ObservationsCount
        {
            get { return observationsCount; }
            internal set { observationsCount = value; }
        }

        /// <summary>
        ///   Gets or sets the Standard deviation for the group  <para/>
        /// </summary>
        /// <value> Standard deviation for the group .<para/></value>
        public double StandardDeviation
        {
            get { return standardDeviation; }
            internal set { standardDeviation = value; }
        }

        /// <summary>
        ///   Gets or sets the compensated s0 group value.<para/>
        /// </summary>
        /// <value> Compensated group variance factor.<para/></value>
        public double CompensatedS0GroupValue
        {
            get { return compensatedS0Value; }
            internal set { compensatedS0Value = value; }
        }

        /// <summary>
        ///   Gets or sets the redundance fraction.<para/>
        /// </summary>
        /// <value>  Redundance fraction.<para/></value>
        public double RedundanceFraction
        {
            get { return redundanceFraction; }
            internal set { redundanceFraction = value; }
        }

        /// <summary>
        ///   Gets or sets the quotient.<para/>
        /// </summary>
        /// <value> Test quotient (w/r).<para/></value>
        public double Quotient
        {
            get { return quotient; }
            internal set { quotient = value; }
        }

        /// <summary>
        ///   Gets or sets the Chi squared.<para/>
        /// </summary>
        /// <value> Chi square distribution.<para/></value>
        public double Chi2Test
        {
            get { return chiSqProbability; }
            internal set { chiSqProbability = value; }
        }

        /// <summary>
        ///   Gets or sets the GroupID.<para/>
        /// </summary>
        /// <value> Id of datGroup. <para/></value>
        public long GroupID
        {
            get { return groupID; }
            internal set { groupID = value; }
        }

        /// <summary>
        ///   Gets or sets the type.<para/>
        /// </summary>
        /// <value> Type of datGroup.<para/></value>
        public DatTypeGroup Type
        {
            get { return type; }
            internal set { type = value; }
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
            if (obj == null || !(obj is ResGroup))
                return false;
            ResGroup resGroup = (ResGroup)obj;
            // Equality needs both the group id and the group type to match, so groups of different
            // types sharing an id stay distinct.
            if (resGroup.GroupID != GroupID || resGroup.Type != Type) return false;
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
            // The hash comes from GroupID and Type, the same values Equals compares.
            return GroupID.GetHashCode() ^ Type.GetHashCode();
        }

        #endregion
    }
}
