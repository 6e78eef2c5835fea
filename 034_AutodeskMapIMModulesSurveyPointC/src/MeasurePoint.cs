/*
 * Pairs a survey coordinate and the measure it came from with a height, its standard deviation and
 * an eccentricity error, each stored as a value with a unit. Unset values keep NaN data and a null
 * unit, and the setters refuse any value without a unit, so that state can only come from
 * construction.
 */
using System;
using System.Diagnostics;

using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Util;

namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    [DebuggerDisplay("{this.GetType().FullName}, ID: {Coordinate.ID}, Coordinate: {Coordinate[DatCoordinate.Axis.East]}/{Coordinate[DatCoordinate.Axis.North]}/{Coordinate[DatCoordinate.Axis.Height]}")]
    public class MeasurePoint
    {
        private DatCoordinate coordinate;
        private DoubleUnitData height;
        private DoubleUnitData stdHeight;
        private DoubleUnitData eccentricityError;
        private DatMeasure measure;

        /// <summary>
        /// Sets every numeric value to NaN with no unit, so callers can tell an unassigned height
        /// or error from a real zero.
        /// </summary>
        public MeasurePoint()
        {
            coordinate = null;
            height.data = Double.NaN;
            height.unit = null;
            stdHeight.data = Double.NaN;
            stdHeight.unit = null;
            eccentricityError.data = Double.NaN;
            eccentricityError.unit = null;
            measure = null;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the defaults are in place before the
        /// measure is stored. A null measure is accepted.
        /// </summary>
        public MeasurePoint( DatMeasure measure )
            : this()
        {
            this.measure = measure;
        }

        /// <summary>
        /// Gets or sets the coordinate.
        /// </summary>
        /// <value>The coordinate.</value>
        public DatCoordinate Coordinate
        {
            get
            {
                return coordinate;
            }
            set
            {
                coordinate = value;
            }
        }

        public DoubleUnitData Height
        {
            get
            {
                return height;
            }
            // Throws UnitDatUnitNullException if the unit is missing, and the check runs before
            // the assignment, so the previous height is kept. StdHeight and EccentricityError
            // follow the same rule.
            set
            {
                if (value.unit == null)
                {
                    throw new UnitDatUnitNullException();
                }
                height = value;
            }
        }

        public DoubleUnitData StdHeight
        {
            get
            {
                return stdHeight;
            }
            set
            {
                if (value.unit == null)
                {
                    throw new UnitDatUnitNullException();
                }
                stdHeight = value;
            }
        }

        public DoubleUnitData EccentricityError
        {
            get
            {
                return eccentricityError;
            }
            set
            {
                if (value.unit == null)
                {
                    throw new UnitDatUnitNullException();
                }
                eccentricityError = value;
            }
        }

        public DatMeasure Measure
        {
            get
            {
                return measure;
            }
            // The setter has no check, so the measure can be replaced or set to null at any time.
            set
            {
                measure = value;
            }
        }
    }
}
