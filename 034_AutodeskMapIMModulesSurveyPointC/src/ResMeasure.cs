#region Using Directives
using System;
using System.Data;
using System.Text;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;

// Using Map 3D SDK - Collections
using Autodesk.Map.IM.Collections;

// Using Map 3D SDK - Database 
using Autodesk.Map.IM.Math;
using Autodesk.Map.IM.Data.Provider;

// Using Map 3D SDK - Exception
using Autodesk.Map.IM.Exception;
#endregion

namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>
    /// A class that contain the result of a determination for a measurement
    /// </summary>
    public class ResMeasure
    {
        #region Private fields
        /// <summary> identity of the resuult measure<para/></summary>
        private long resMeasureID;

        /// <summary>   Gets ZI  <para/></summary>
        private double valueZI;

        /// <summary>   Gets VI  <para/></summary>
        private double valueVI;
        
        /// <summary>   Gets WI  <para/></summary>
        private double valueWI;

        /// <summary>   Gets NABLAI <para/></summary>
        private double valueNablai;

        /// <summary>   Gets GI. Difference between two adjustment <para/></summary>
        private double valueGI;

        /// <summary> Status of the result determination.<para/></summary>
        private ControlDistanceResultType controlDistanceResultType;

        /// <summary> Measure in database linked to with this result.<para/></summary>
        private DatMeasure measure;
        #endregion

        #region Internal constructors
        /// <summary>
        ///   Initializes a new instance of the <see cref="ResMeasure"/> class.<para/>
        /// </summary>
        internal ResMeasure()
        {
            // Every value starts as NaN and the id as -1, so Save can tell which values were never
            // set.
            resMeasureID = -1;
            valueZI = Double.NaN;
            valueVI = Double.NaN;
            valueWI = Double.NaN;
            valueNablai = Double.NaN;
            valueGI = Double.NaN;
            // The parameterless path leaves the measure null; Save reads the table name through
            // the measure, so such an instance fails there unless Measure is set first.
            measure = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResMeasure"/> class
        /// </summary>
        /// <param name="measure"> the observation determination</param>
        internal ResMeasure(DatMeasure measure)
            : this()
        {
            // This check runs after the chained constructor has already set the defaults, so a
            // null argument throws with the defaults in place.
            if (measure == null) throw new ArgumentNullException("measure");
            // The result id copies the measure id, which makes Equals match results for the same
            // database measure.
            resMeasureID = measure.ID;  
            this.measure = measure;
        }
        #endregion

        #region Public properties
        /// <summary>
        ///   Gets the identity of the measure in the database.<para/>
        /// </summary>
        /// <value>The identity of the measure in the database.<para/></value>
        public long ID
        {
            get { return resMeasureID; }
            internal set { resMeasureID = value; }
        }
        
        /// <summary>
        ///   Gets ZI .<para/>
        /// </summary>
        /// <value>ZI.<para/></value>
        public double ZI
        {
            get { return valueZI; }
            internal set { valueZI = value; }
        }


        /// <summary>
        ///   Gets VI .<para/>
        /// </summary>
        /// <value>VI.<para/></value>
        public double VI
        {
            get { return valueVI; }
            internal set { valueVI = value; }
        }

        /// <summary>
        ///   Gets WI .<para/>
        /// </summary>
        /// <value>WI.<para/></value>
        public double WI
        {
            get { return valueWI; }
            internal set { valueWI = value; }
        }

        /// <summary>
        ///   Gets NABLAI .<para/>
        /// </summary>
        /// <value>NABLAI.<para/></value>
        public double NABLAI
        {
            get { return valueNablai; }
            internal set { valueNablai = value; }
        }

        /// <summary>
        ///   Gets the determinated measure.<para/>
        /// </summary>
        /// <value>The determinated measure.<para/></value>
        public DatMeasure Measure
        {
            get { return measure; }
            internal set { measure = value; }
        }

        /// <summary>
        ///   Gets GI. Difference between two adjustment .<para/>
        /// </summary>
        /// <value>GI.<para/></value>
        public double GI
        {
            get { return valueGI; }
            internal set { valueGI = value; }
        }

        /// <summary>
        ///   Gets or sets the type of the result.<para/>
        /// </summary>
        /// <value>The type of the result.<para/></value>
        public ControlDistanceResultType ControlDistanceResultType
        {
            get { return controlDistanceResultType; }
            internal set { controlDistanceResultType = value; }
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
            if (obj == null || !(obj is ResMeasure))
                return false;
            ResMeasure meth = (ResMeasure)obj;
            // Equality compares only the id, so all unsaved results with id -1 compare equal to
            // each other.
            if (meth.ID != resMeasureID) return false;
            return true;
        }

        /// <summary>
        ///   Returns a hash code for this instance.<para/>
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.<para/></returns>
        public override int GetHashCode()
        {
            // The hash comes from the ID, the same value Equals compares.
            return resMeasureID.GetHashCode();
        }

        /// <summary>
        /// Save the result to a database
        /// </summary>
        /// <param name="connect">database connection</param>
        public void Save(TBConnection connect)
        {
            IDbCommand dbCommand = null;
            try
            {
                // The cast to Connection throws InvalidCastException if another TBConnection type
                // is passed; that exception is not turned into a PersistenceException.
                dbCommand = ((Connection)connect).CreateCommand();
                // The using block disposes the command once the insert ends, whether or not it
                // succeeds.
                using(IDbCommand cmd = dbCommand)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    // Values are formatted into the SQL text, and every double passes through
                    // CheckDoubleNan so an unset NaN value is not written as plain text into the
                    // statement.
                    stringBuilder.AppendFormat(
                        @"INSERT INTO {0} (id, zi, vi, wi, nablai, gi, id_measure) VALUES ({1}, {2}, {3}, {4}, {5}, {6}, {7})",
                        measure.Session.Project.Parameters.ResMeasure, ID, Tool.CheckDoubleNan(valueZI),
                        Tool.CheckDoubleNan(valueVI), Tool.CheckDoubleNan(valueWI), Tool.CheckDoubleNan(valueNablai),
                        Tool.CheckDoubleNan(valueGI), Tool.CheckObjectNull(measure));
                    // The command text is set on dbCommand, the same object the using block holds
                    // as cmd.
                    dbCommand.CommandText = stringBuilder.ToString();
                    dbCommand.ExecuteNonQuery();
                }   
            }
            catch (IMException imException)
            {
                // Only IMException is wrapped; other failures, such as a null measure reaching the
                // table name lookup, pass through unchanged.
                throw new PersistenceException(Resources.Ex_Persistence_error_save_result_measure_object, imException);
            }
        }
        #endregion
    }
}
