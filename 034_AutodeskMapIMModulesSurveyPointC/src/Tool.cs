/*
 * Static survey-calculation helpers with no fields, so calls share no state. They convert units to
 * standard units and keep angles in [0, 2π) through TrimRadianCircleAngle and Modulo. They compute
 * bearings and distances from easting and northing, direction residuals, and normal and chi-square
 * statistics. They also give the mean, spread and extreme residuals of angle sets that cross zero,
 * parse degree-minute-second text, reduce height differences and their accuracy, and sort measure
 * types into groups. StdAngle(collection) calls MeanAngle and passes its result to the
 * two-argument overload. MaxMaverickAngles applies the same wrap-around rule around zero to a mean
 * it is given.
 */
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;
using Mc = Autodesk.Map.IM.Math.Calculations;

namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using Math = System.Math;

    /// <summary>
    /// Every member is internal and static. Most angle methods here take and return radians.
    /// </summary>
    internal static class Tool
    {
        #region Methods

        #region Internal Methods

        #region Unit

        /// <summary>
        /// Casts the stored numeric ID straight to MeasuringUnit and looks up its definition, so an
        /// ID must match an enum value that UnitDefinitions knows.
        /// </summary>
        internal static UnitDefinition RetrieveUnit(long unitID)
        {
            return UnitDefinitions.UnitDef((MeasuringUnit)unitID);
        }

        /// <summary>
        /// Reverse of RetrieveUnit: the enum value is cast to int and widened to long, so
        /// RetrieveUnit(ConvertToUnitID(u)) gives back a definition for the same unit.
        /// </summary>
        internal static long ConvertToUnitID(UnitDefinition unit)
        {
            return (int)unit.Unit;
        }

        #endregion

        #region Math

        #region Angle

        /// <summary>
        /// Maps any finite angle into [0, 2π). Values already in range skip the modulo and come
        /// back unchanged. Examples: 7.0 becomes 7.0 − 2π ≈ 0.717, and −π/2 becomes 3π/2.
        /// </summary>
        internal static double TrimRadianCircleAngle(double angle)
        {
            // The upper bound is exclusive, so exactly 2π is wrapped to 0.
            if (angle < 0 || angle >= Math.PI * 2)
            {
                return Tool.Modulo(angle, Math.PI * 2);
            }
            else
            {
                return angle;
            }
        }

        /// <summary>
        /// Returns the smaller arc between two directions, in [0, π]. Example: angle1 = 0.1 and
        /// angle2 = 6.2 give a trimmed difference of 0.1 − 6.2 + 2π ≈ 0.183, which stays because it
        /// is not above π.
        /// </summary>
        internal static double DifferenceAbsRadianAngles(double angle1, double angle2)
        {
            double diff = Tool.TrimRadianCircleAngle(angle1 - angle2);
            // A wrapped difference above π is measured the other way round the circle. For
            // example, 5.0 becomes 2π − 5.0 ≈ 1.283.
            if (diff > Math.PI)
            {
                diff = (Math.PI * 2) - diff;
            }

            return diff;
        }

        #endregion

        #region Length

        /// <summary>
        /// Bearing is measured from north (positive northing) clockwise toward east, because the
        /// easting delta is passed as Atan2's y and the northing delta as its x. A point due east
        /// gives π/2, and a point due west gives −π/2, which is trimmed to 3π/2.
        /// </summary>
        internal static double CalculateBearing(double firstPointEasting, double firstPointNorthing, double secondPointEasting, double secondPointNorthing)
        {
            double deltaEasting = secondPointEasting - firstPointEasting;
            double deltaNorthing = secondPointNorthing - firstPointNorthing;
            // Trim the angle to avoid negative bearings.
            return Tool.TrimRadianCircleAngle(Math.Atan2(deltaEasting, deltaNorthing));
        }

        /// <summary>
        /// Plain Euclidean distance in the easting and northing plane. Heights are ignored.
        /// Example: deltas 3 and 4 give 5.
        /// </summary>
        internal static double CalculateHorizontalDistance(double firstPointEasting, double firstPointNorthing, double secondPointEasting, double secondPointNorthing)
        {
            double deltaEasting = secondPointEasting - firstPointEasting;
            double deltaNorthing = secondPointNorthing - firstPointNorthing;
            return Math.Sqrt(deltaEasting * deltaEasting + deltaNorthing * deltaNorthing);
        }

        #endregion

        #region Common Method

        /// <summary>
        /// Turns a value into text, with "NULL" for null. A UnitDefinition is written as its
        /// numeric unit ID (through ConvertToUnitID) instead of its own ToString.
        /// </summary>
        internal static string CheckObjectNull(object inputObj)
        {
            if (inputObj == null)
            {
                return "NULL";
            }
            else if (inputObj is UnitDefinition)
            {
                return Tool.ConvertToUnitID((UnitDefinition)inputObj).ToString();
            }
            else
            {
                return inputObj.ToString();
            }
        }

        /// <summary>
        /// Text form of a double with fixed sentinels: NaN becomes "NULL", and negative or positive
        /// infinity become a twelve-digit negative or positive number.
        /// </summary>
        internal static string CheckDoubleNan(double data)
        {
            if (Double.IsNaN(data))
            {
                return "NULL";
            }
            else if (Double.IsNegativeInfinity(data))
            {
                return "-999999999999";
            }
            else if (Double.IsPositiveInfinity(data))
            {
                return "999999999999";
            }
            else
            {
                // Invariant culture keeps the decimal point as '.' whatever the current locale is,
                // so 1.5 is written "1.5" rather than "1,5".
                return data.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Floating modulo whose result lies in [0, threshold) for a positive threshold. Example:
        /// Modulo(−6.1, 2π) gives −6.1 % 2π = −6.1, then −6.1 + 2π ≈ 0.183.
        /// </summary>
        internal static double Modulo(double convertValue, double threshold)
        {
            // C#'s % keeps the sign of the dividend, so negative inputs stay negative here and
            // need the correction below.
            convertValue %= threshold;
            if (convertValue < 0)
            {
                convertValue += threshold;
                // A tiny negative remainder such as −1e-17 plus threshold rounds to exactly
                // threshold. Resetting it to 0 keeps the result below the exclusive upper bound.
                if (convertValue == threshold)
                {
                    convertValue = 0.0;
                }
            }

            return convertValue;
        }

        #region Wdf

        /// <summary>
        /// Residual between an observed direction rotated by the orientation and an approximate
        /// bearing, all in radians. Each input must lie in [0, 2π) or an ArgumentException is
        /// thrown. Example: orientation 0.2 and observation 6.2 give value ≈ 0.117. Bearing 6.25 is
        /// shifted to ≈ −0.033, so the residual is ≈ 0.15 instead of a jump of about 2π.
        /// </summary>
        internal static double CalculateResidual(double observation, double approximativeBearing, double approximativeOrientation)
        {
            const double PIPhi = Math.PI * 2;
            const double PIHalf = Math.PI / 2;
            const double PIThreeHalf = Math.PI * 3 / 2;

            if (observation < 0 || observation >= PIPhi)
            {
                throw new ArgumentException("Observation angle value is invalid.", "observation");
            }

            if (approximativeBearing < 0 || approximativeBearing >= PIPhi)
            {
                throw new ArgumentException("Bearing value is invalid.", "approximativeBearing");
            }

            if (approximativeOrientation < 0 || approximativeOrientation >= PIPhi)
            {
                throw new ArgumentException("Orientation value is invalid.", "approximativeOrientation");
            }

            // ApproximativeOrientation + Observation
            double value = TrimRadianCircleAngle(approximativeOrientation + observation);

            // When the bearing is just below 2π and the oriented direction just above 0, the
            // bearing is moved to a negative angle so that both lie on the same side of zero.
            if (approximativeBearing > PIThreeHalf && value < PIHalf)
            {
                approximativeBearing -= PIPhi;
            }
            // Mirror case: the oriented direction is near 2π and the bearing near 0, so the
            // direction is moved below zero instead.
            if (value > PIThreeHalf && approximativeBearing < PIHalf)
            {
                value -= PIPhi;
            }
            // The sign makes the result value − bearing. It is positive when the oriented
            // observation lies clockwise of the bearing.
            var residual = -(approximativeBearing - value);
            return residual;
        }

        #endregion

        #region Statistics

        /// <summary>
        /// Rational approximation in the argument p. For p above 0.42 it uses c = √(−ln(0.5 − p)),
        /// and otherwise a polynomial ratio in p². Math.Log of 0.5 − p returns NaN or negative
        /// infinity once p reaches 0.5.
        /// </summary>
        internal static double CalculateProbabilityOfInvNormalDistribution(double rightProbabilty)
        {
            // An input of 0.45, within the 1e-09 tolerance of EqualsLazy, skips the approximation
            // and returns a fixed constant.
            if (EqualsLazy(rightProbabilty, 0.45d))
            {
                return 1.6448536673267895;
            }
            else
            {
                double cValue;
                // The branch point 0.42 splits the argument range between the two fitted formulas.
                // The two branches are not blended.
                if (rightProbabilty > 0.42)
                {
                    cValue = Math.Sqrt(-Math.Log(0.5 - rightProbabilty));
                    return ((((2.3212128 * cValue) + 4.8501413) * cValue + -2.2979648) * cValue + -2.7871893) / (((1.6370678 * cValue) + 3.5438892) * cValue + 1);
                }
                else
                {
                    // The small-p branch is odd in p: it multiplies p by a ratio of polynomials in
                    // p², so −p gives the negated result.
                    cValue = rightProbabilty * rightProbabilty;
                    return rightProbabilty * (((((-25.4410605 * cValue) + 41.3911977) * cValue + -18.6150006) * cValue) + 2.5066282) / ((((((3.1308291 * cValue) + -21.062241) * cValue) + 23.0833674) * cValue + -8.4735109) * cValue + 1);
                }
            }
        }

        /// <summary>
        /// Series for a chi-square probability with f degrees of freedom at value x2. Negative f or
        /// x2 throw an ArgumentException. Example: f = 2 and x2 = 2 start at e^(−1) ≈ 0.368. The
        /// loop then adds 0.184, 0.061 and so on, converging to 1 − e^(−1) ≈ 0.632.
        /// </summary>
        internal static double DistributionChiSqP(int f, double x2)
        {
            if (f < 0)
            {
                throw new ArgumentException("Degree of freedom can't be negative.", "f");
            }

            if (x2 < 0)
            {
                throw new ArgumentException("Chi-squared value can not be negative.", "x2");
            }

            // Infinite x2 or zero degrees of freedom return 1.0 directly, without the series.
            if (Double.IsPositiveInfinity(x2) || f == 0)
            {
                return 1.0;
            }

            // The first series term starts from e^(−x2/2). For very large x2 this underflows to 0,
            // which the check at the end turns into 1.0.
            double prob = Math.Exp(-x2 / 2.0);
            // Odd degrees of freedom need the extra factor √(2·x2/π). Even ones use only the
            // product below.
            if ((f & 1) > 0)
            {
                prob *= Math.Sqrt((x2 + x2) / Math.PI);
            }

            double value;
            // Multiplies by x2/f, x2/(f − 2) and so on down to 2 (or 3 for odd f), which completes
            // the first term. For f = 1 the loop body never runs.
            for (value = f; value >= 2; value -= 2.0)
            {
                prob *= x2 / value;
            }

            double limit = prob;
            double limit2;
            // limit holds the latest term, and each pass makes the next term by multiplying by
            // x2/(f + 2k). The for-increment adds that term to prob. Summing stops once a term
            // falls to 1e-7 of the running total.
            for (limit2 = f; limit > 1E-07 * prob; prob += limit)
            {
                limit2 += 2.0;
                limit *= x2 / limit2;
            }

            // A sum that underflowed to zero is reported as 1.0, the same result as the
            // infinite-x2 case.
            if (prob == 0.0)
            {
                return 1.0;
            }
            else
            {
                return prob;
            }
        }

        /// <summary>
        /// Convenience overload that uses a standard deviation of 1.0, so the test statistic
        /// becomes compensatedS0² times the degrees of freedom.
        /// </summary>
        internal static double ModelTestChi2Probability(double degreeOfFreedom, double compensatedS0)
        {
            return Tool.ModelTestChi2Probability(degreeOfFreedom, 1.0, compensatedS0);
        }

        /// <summary>
        /// Chi-square model test of compensatedS0 against standardDeviation. Negative degrees of
        /// freedom or a negative standard deviation throw. NaN or zero in any argument returns 0.0
        /// instead of a probability.
        /// </summary>
        internal static double ModelTestChi2Probability(double degreeOfFreedom, double standardDeviation, double compensatedS0)
        {
            if (degreeOfFreedom < 0)
            {
                throw new ArgumentException("Degree of freedom can not be negative.", "degreeOfFreedom");
            }
            if (standardDeviation < 0)
            {
                throw new ArgumentException("Standard deviation value can not be negative.", "standardDeviation");
            }
            if (standardDeviation < 0)
            {
                throw new ArgumentException("Standard deviation value can not be negative.", "standardDeviation");
            }
            if (Double.IsNaN(degreeOfFreedom) || Double.IsNaN(standardDeviation) || Double.IsNaN(compensatedS0)
                || 0.0 == degreeOfFreedom || 0.0 == standardDeviation || 0.0 == compensatedS0)
            {
                return 0.0;
            }
            // squarePow is the variance ratio (s0/σ)². Example: s0 = 1.2 and σ = 1 give 1.44, so
            // with 10 degrees of freedom testValue is 14.4.
            double squarePow = Math.Pow(compensatedS0, 2) / Math.Pow(standardDeviation, 2);
            double testValue = squarePow * degreeOfFreedom;
            // Fractional degrees of freedom are rounded to the nearest integer, using banker's
            // rounding at .5, because DistributionChiSqP takes an int.
            double value = DistributionChiSqP(Convert.ToInt32(Math.Round(degreeOfFreedom)), testValue);
            // Which tail is returned depends on whether the ratio is below or at least 1. For the
            // 1.44 example the result is 1 − DistributionChiSqP(10, 14.4).
            if (squarePow < 1.0)
            {
                return value;
            }
            else
            {
                return 1.0 - value;
            }
        }

        /// <summary>
        /// Calculates the mean direction of a given mixed collection (in case
        /// some directions are below zero, and some are above).
        /// </summary>
        internal static double MeanAngle(ICollection<double> inputs)
        {
            // An empty collection throws ArgumentNullException as well as a null one. Every value
            // must lie in [0, 2π) or an ArgumentException names it.
            if (null == inputs || 0 == inputs.Count)
            {
                throw new ArgumentNullException("inputs");
            }

            double mean = 0.0;
            bool firstValue = true;
            bool mixed = false;
            foreach (double value in inputs)
            {
                if (value < 0 || value >= Math.PI * 2) // Invalid value.
                {
                    throw new ArgumentException(String.Format("Value [{0}] is not in a circle.", value), "inputs");
                }

                // Only the first element decides whether the set counts as straddling zero. If it
                // falls within 45° of north, the whole set is treated as mixed. A first value of
                // 3.0 leaves later values near 2π unshifted.
                if (firstValue) // Determine whether this is a mixed collection.
                {
                    if (value < Math.PI / 4 || value > 5.497787143782138) // value < 45° or value > 315°
                    {
                        mixed = true;
                    }
                    firstValue = false;
                }

                // In a mixed set, values above 270° are shifted down by 2π before summing.
                // Example: {6.2, 0.1} sums to (6.2 − 2π) + 0.1 ≈ 0.017, giving a mean ≈ 0.008
                // instead of ≈ 3.15.
                if (mixed && value > Math.PI * 3 / 2) // Parts before zero.
                {
                    mean += value - Math.PI * 2;
                }
                else // Parts after zero.
                {
                    mean += value;
                }
            }
            // Division by Count is safe because empty input was rejected above. A negative mean
            // from shifted values is wrapped back into [0, 2π) on return.
            mean /= inputs.Count;
            return TrimRadianCircleAngle(mean);
        }

        /// <summary>
        /// Calculates the standard deviation of a given mixed collection
        /// (in case some directions are below zero, and some are above).
        /// </summary>
        internal static double StdAngle(ICollection<double> inputs)
        {
            // MeanAngle validates the input first, so null, empty or out-of-range collections
            // throw before any spread is computed.
            double mean = MeanAngle(inputs);
            return Tool.StdAngle(mean, inputs);
        }

        /// <summary>
        /// Calculates the standard deviation of a given mixed collection
        /// (in case some directions are below zero, and some are above).
        /// </summary>
        internal static double StdAngle(double mean, ICollection<double> inputs)
        {
            if (double.IsNaN(mean))
            {
                throw new ArgumentNullException("mean");
            }

            if (null == inputs || 0 == inputs.Count)
            {
                throw new ArgumentNullException("inputs");
            }

            double std = 0.0;
            bool mixed = false;

            // Here the mean, not the first value, decides whether values across zero are
            // unwrapped.
            if (mean < Math.PI / 4 || mean > 5.497787143782138) // mean < 45° or mean > 315°
            {
                mixed = true;
            }

            foreach (double value in inputs)
            {
                if (value < 0 || value >= Math.PI * 2) // Invalid value.
                {
                    throw new ArgumentException(String.Format("Value [{0}] is not in a circle.", value), "inputs");
                }

                // Both shifted branches move the value by 2π toward the mean's side of zero, so a
                // mean of 0.01 and a value of 6.27 differ by about 0.023 rather than 6.26.
                if (mixed && value > Math.PI * 3 / 2 && mean < Math.PI / 2) // value > 270° and mean < 90°, mixed agle and mean before zero.
                {
                    std += Math.Pow(mean - (value - Math.PI * 2), 2);
                }
                else if (mixed && value < Math.PI / 2 && mean > Math.PI * 3 / 2) // value < 90° and mean > 270°, mixed angle and mean after zero.
                {
                    std += Math.Pow(mean - (Math.PI * 2) - value, 2);
                }
                else // value and mean pointing to the same direction.
                {
                    std += Math.Pow(mean - value, 2);
                }
            }
            // Population form: the sum of squared differences is divided by Count, not Count − 1,
            // before the square root.
            std = Math.Sqrt(std / inputs.Count);
            return std;
        }

        /// <summary>
        /// Finds the angles whose residuals to the mean lie in the upper 25% of the range between the threshold and the largest residual.
        /// </summary>
        /// <returns>Returns the indexes of the most extreme angles. In case no residual exceeds the threshold, the output is empty.</returns>
        internal static IList<int> MaxMaverickAngles(double mean, double std, double threshold, ICollection<double> inputs)
        {
            if (double.IsNaN(mean))
            {
                throw new ArgumentNullException("mean");
            }

            if (double.IsNaN(std))
            {
                throw new ArgumentNullException("std");
            }

            if (double.IsNaN(threshold))
            {
                throw new ArgumentNullException("threshold");
            }

            if (null == inputs || inputs.Count == 0)
            {
                throw new ArgumentNullException("inputs");
            }

            // max starts at 0 and maxIndex at −1, so a set with no residual above the threshold
            // (or above zero) leaves both unchanged and returns an empty list. The std argument is
            // only checked for NaN.
            bool mixed = false;
            int maxIndex = -1;
            double max = 0.0;
            List<double> Zs = new List<double>(inputs.Count);

            // Uses the same 45°-around-north rule on the mean as StdAngle, so residuals are
            // measured the same way.
            if (mean < Math.PI / 4 || mean > 5.497787143782138) // mean < 45°, mean > 315°
            {
                mixed = true;
            }
            int index = 0;
            foreach (double value in inputs)
            {
                if (value < 0 || value >= Math.PI * 2) // Invalid value.
                {
                    throw new ArgumentException(string.Format(Properties.Resources.ValueIsNotInACircle, value), "inputs");
                }

                double residual;
                if (mixed && value > Math.PI * 3 / 2 && mean < Math.PI / 2) // value > 270°, mean < 90°, mixed angle and mean before zero.
                {
                    residual = Math.Abs(mean - (value - Math.PI * 2));
                }
                else if (mixed && value < Math.PI / 2 && mean > Math.PI * 3 / 2) // value < 90°, mean > 270°, mixed angle and mean after zero.
                {
                    residual = Math.Abs(mean - (Math.PI * 2) - value);
                }
                else // value and mean pointing to the same direction.
                {
                    residual = Math.Abs(mean - value);
                }
                // Every absolute residual is kept in input order, so the returned positions follow
                // the collection's enumeration order.
                Zs.Add(residual);
                // A residual counts toward max only if it exceeds the threshold, so max > 0 below
                // means at least one value broke the threshold.
                if (residual > threshold && residual > max)
                {
                    max = residual;
                    maxIndex = index;
                }
                ++index;
            }
            List<int> maxIndexCollection = new List<int>();
            if (max > 0)
            {
                // The cut-off sits a quarter of the way down from the largest residual toward the
                // threshold. Example: threshold 0.01 and max 0.05 give a limit of 0.04, and every
                // index whose residual is above 0.04 is returned.
                double limit = max - ((max - threshold) * .25);
                if (limit > threshold)
                {
                    for (int i = 0; i < Zs.Count; ++i)
                    {
                        if (Zs[i] > limit)
                        {
                            maxIndexCollection.Add(i);
                        }
                    }
                }
                else
                {
                    maxIndexCollection.Add(maxIndex);
                }
            }
            return maxIndexCollection;
        }
        #endregion

        #endregion

        #endregion

        #region Angle

        /// <summary>
        /// Parses text with optional "°", "m" and "s" markers after degree, minute and second
        /// numbers, plus an optional leading "N" or "S". Example: "12°30m15s" gives 12 + 30/60 +
        /// 15/3600 ≈ 12.5042°, about 0.21824 rad, and "S12°30m15s" gives the negative of that.
        /// </summary>
        internal static double DegreeMinuteSecondToRadian(String valueString)
        {
            double degree = 0.0;
            int isDegree = 0;
            double minute = 0.0;
            int isMinute = 0;
            double second = 0.0;
            int isSecond = 0;

            int positiveAngle = 1;
            // IndexOf(...) > 0 requires the marker to appear after at least one character. A
            // marker at position 0 is treated as absent.
            if (valueString.IndexOf("°") > 0)
            {
                isDegree = 1;
            }

            if (valueString.IndexOf("m") > 0)
            {
                isMinute = 1;
            }

            if (valueString.IndexOf("s") > 0)
            {
                isSecond = 1;
            }

            // Replace removes every "N" in the string, not only the first one. A leading "N"
            // leaves the sign positive.
            if (valueString.StartsWith("N"))
            {
                valueString = valueString.Replace("N", string.Empty);
            }

            // A leading "S" is removed the same way and makes the final angle negative.
            if (valueString.StartsWith("S"))
            {
                valueString = valueString.Replace("S", string.Empty);
                positiveAngle = -1;
            }

            if (isDegree == 1)
            {
                degree = Convert.ToDouble(valueString.Substring(0, valueString.IndexOf("°")));
            }

            if (isMinute == 1)
            {
                if (isDegree == 1)
                {
                    // Each field is the text between the previous marker and its own one. Indexes
                    // are taken from the string after the N/S prefix has been removed, so the
                    // positions still line up.
                    minute = Convert.ToDouble(valueString.Substring(valueString.IndexOf("°") + 1, valueString.IndexOf("m") - valueString.IndexOf("°") - 1));
                }
                else
                {
                    minute = Convert.ToDouble(valueString.Substring(0, valueString.IndexOf("m")));
                }
            }

            if (isSecond == 1)
            {
                if (isDegree == 1)
                {
                    if (isMinute == 1)
                    {
                        second = Convert.ToDouble(valueString.Substring(valueString.IndexOf("m") + 1, valueString.IndexOf("s") - valueString.IndexOf("m") - 1));
                    }
                    else
                    {
                        second = Convert.ToDouble(valueString.Substring(valueString.IndexOf("°") + 1, valueString.IndexOf("s") - valueString.IndexOf("°") - 1));
                    }
                }
                else
                {
                    if (isMinute == 1)
                    {
                        second = Convert.ToDouble(valueString.Substring(valueString.IndexOf("m") + 1, valueString.IndexOf("s") - valueString.IndexOf("m") - 1));
                    }
                    else
                    {
                        second = Convert.ToDouble(valueString.Substring(0, valueString.IndexOf("s")));
                    }
                }
            }

            // All three parts are summed as positive values before the sign is applied, so a minus
            // sign inside the degree text would not carry over to the minutes and seconds.
            return positiveAngle * Tool.DegreeMinuteSecondToRadian(degree, minute, second);
        }

        /// <summary>
        /// Adds degrees, minutes/60 and seconds/3600 and converts with π/180. Example: (0, 90, 0)
        /// gives 1.5° ≈ 0.02618 rad. Negative parts are added as given.
        /// </summary>
        internal static double DegreeMinuteSecondToRadian(double degree, double minute, double second)
        {
            double angle = (degree * Math.PI / 180);
            angle += (minute / 60 * Math.PI / 180);
            angle += (second / 3600 * Math.PI / 180);

            return angle;
        }

        #endregion

        #region Height

        /// <summary>
        /// Reduce the measure height difference from a slope distance.
        /// </summary>
        /// <param name="slopeDistance">Slope distance.</param>
        /// <param name="verticalAngle">Vertical angle.</param>
        /// <param name="earthRadius">EarthRadius.</param>
        /// <param name="refractionCoefficient">RefractionCoefficient.</param>
        /// <param name="fromPointHeight">From point height.</param>
        /// <param name="toPointHeight">To point height.</param>
        /// <returns>Reduced height difference.</returns>
        internal static double ReducedHeightDifferenceSlopeDistance(double slopeDistance, double verticalAngle, double earthRadius, double refractionCoefficient, double fromPointHeight, double toPointHeight)
        {
            // tmp is the angle s·cos(v)/(2R) over the horizontal projection of the slope distance,
            // with the vertical angle v taken from horizontal. Refraction removes k times that
            // angle, so the net correction is (1 − k)·tmp.
            double tmp = slopeDistance * Math.Cos(verticalAngle) / (2 * earthRadius);
            double refractionCorrection = refractionCoefficient * tmp;
            // Example: s = 100, v = 0, R = 6,370,000 and k = 0.13 give tmp ≈ 7.85e-6 and a net
            // angle ≈ 6.83e-6. That yields ≈ 0.00068 plus fromPointHeight − toPointHeight.
            double heightDifference = slopeDistance * Math.Sin(verticalAngle + tmp - refractionCorrection) + fromPointHeight - toPointHeight;

            return heightDifference;
        }

        /// <summary>
        /// Reduce the measure height difference from an fixed distance.
        /// </summary>
        /// <param name="horizontalDistance">Horizontal distance.</param>
        /// <param name="verticalAngle">Vertical angle.</param>
        /// <param name="earthRadius">EarthRadius.</param>
        /// <param name="refractionCoefficient">RefractionCoefficient.</param>
        /// <param name="fromPointHeight">From point height.</param>
        /// <param name="toPointHeight">To point height.</param>
        /// <returns>Reduced height difference.</returns>
        internal static double ReducedHeightDifferenceProjectDistance(double horizontalDistance, double verticalAngle, double earthRadius, double refractionCoefficient, double fromPointHeight, double toPointHeight)
        {
            // Same correction as the slope version, but the horizontal distance is used directly
            // in place of s·cos(v).
            double tmp = horizontalDistance / (2 * earthRadius);
            double refractionCorrection = refractionCoefficient * tmp;
            // With a horizontal distance, tan of the corrected angle replaces sin, so v must stay
            // away from ±π/2, where tan becomes very large.
            double heightDifference = horizontalDistance * Math.Tan(verticalAngle + tmp - refractionCorrection) + fromPointHeight - toPointHeight;

            return heightDifference;
        }
        #endregion

        #region Accuracy

        /// <summary>
        /// Reduce the measure height difference accuracy from a slope distance.
        /// </summary>
        /// <param name="slopeDistance">Slope distance.</param>
        /// <param name="verticalAngle">Vertical angle.</param>
        /// <param name="earthRadius">EarthRadius.</param>
        /// <param name="refractionCoefficient">RefractionCoefficient.</param>
        /// <param name="stdSlopeDistance">Slope distance standard deviation.</param>
        /// <param name="stdVerticalAngle">Vertical angle standard deviation.</param>
        /// <param name="stdFromPointExcentricity">From point exentricity standard deviation.</param>
        /// <param name="stdRefractionCoefficient">Refraction coefficient standard deviation.</param>
        /// <param name="stdFromPointHeight">From point height standard deviation.</param>
        /// <param name="stdToPointHeight">To point height standard deviation.</param>
        /// <param name="oneSideVerticalFactor">Factor to extend the horizontal standard deviation to a circle base standard deviation.</param>
        /// <returns>Reduced sdt height difference.</returns>
        internal static double ReducedSdtHeightDifferenceSlopeDistance(double slopeDistance,
                                                                       double verticalAngle,
                                                                       double earthRadius,
                                                                       double refractionCoefficient,
                                                                       double stdSlopeDistance,
                                                                       double stdVerticalAngle,
                                                                       double stdFromPointExcentricity,
                                                                       double stdRefractionCoefficient,
                                                                       double stdFromPointHeight,
                                                                       double stdToPointHeight,
                                                                       double oneSideVerticalFactor)
        {
            //Multiply the vertical angle standard deviation and the centric to calculate the linear angle standard deviation
            double stdLinear = Math.Sqrt(Math.Pow(stdVerticalAngle, 2.0)
                    + Math.Pow(stdFromPointExcentricity / slopeDistance, 2.0));
            //Vertical component
            double verticalCosine = Math.Cos(verticalAngle) * slopeDistance;
            // verticalCosine is the horizontal projection s·cos(v). The terms that follow each
            // scale stdLinear by sin(v) or by that projection, and the refraction term grows with
            // the squared projection over 2R.
            double verticalCosineStd = Math.Sin(verticalAngle) * stdLinear;
            //Horizontal component
            double horizontalCosineStd = verticalCosine * stdLinear;
            //Refraction coefficient of standard deviation
            double refractionFactorStd = Math.Pow(verticalCosine, 2.0) / (2 * earthRadius) * stdRefractionCoefficient;
            // Combined standard deviation
            double positiveEvolution = Math.Sqrt(Math.Pow(verticalCosineStd, 2.0)
                    + Math.Pow(horizontalCosineStd, 2.0) + Math.Pow(refractionFactorStd, 2.0)
                    + Math.Pow(stdFromPointHeight, 2.0) + Math.Pow(stdToPointHeight, 2.0));

            // Circle to elliptic when radial error ellipse
            positiveEvolution *= oneSideVerticalFactor;

            // The root-sum-square of five terms is scaled once by oneSideVerticalFactor. A
            // slopeDistance of zero makes the excentricity term infinite, or NaN when the
            // excentricity standard deviation is also zero.
            return positiveEvolution;
        }

        /// <summary>
        /// Reduce the measure height difference accuracy from an fixed distance.
        /// </summary>
        /// <param name="horizontalDistance">Horizontal distance.</param>
        /// <param name="verticalAngle">Vertical angle.</param>
        /// <param name="earthRadius">EarthRadius.</param>
        /// <param name="refractionCoefficient">RefractionCoefficient.</param>
        /// <param name="stdHorizontalDistance">Horizontal distance standard deviation.</param>
        /// <param name="stdVerticalAngle">Vertical angle standard deviation.</param>
        /// <param name="stdFromPointExcentricity">From point exentricity standard deviation.</param>
        /// <param name="stdRefractionCoefficient">Refraction coefficient standard deviation.</param>
        /// <param name="stdFromPointHeight">From point height standard deviation.</param>
        /// <param name="stdToPointHeight">To point height standard deviation.</param>
        /// <param name="oneSideVerticalFactor">Factor to extend the horizontal standard deviation to a circle base standard deviation.</param>
        /// <returns>Reduced sdt height difference.</returns>
        internal static double ReducedSdtHeightDifferenceProjectDistance(double horizontalDistance,
                                                                       double verticalAngle,
                                                                       double earthRadius,
                                                                       double refractionCoefficient,
                                                                       double stdHorizontalDistance,
                                                                       double stdVerticalAngle,
                                                                       double stdFromPointExcentricity,
                                                                       double stdRefractionCoefficient,
                                                                       double stdFromPointHeight,
                                                                       double stdToPointHeight,
                                                                       double oneSideVerticalFactor)
        {
            //Multiply the vertical angle standard deviation and the centric to calculate the linear angle standard deviation
            double stdLinear = Math.Sqrt(Math.Pow(stdVerticalAngle, 2.0)
                    + Math.Pow(stdFromPointExcentricity / horizontalDistance / Math.Cos(verticalAngle), 2.0));
            //Vertical component
            double verticalTanStd = Math.Tan(verticalAngle) * stdLinear;
            //Horizontal component
            double horizontalTanStd = horizontalDistance / Math.Pow(Math.Cos(verticalAngle),2) * stdLinear;
            //Refraction coefficient of standard deviation
            double refractionFactorStd = Math.Pow(horizontalDistance, 2.0) / (2 * earthRadius) * stdRefractionCoefficient;
            // Combined standard deviation
            double positiveEvolution = Math.Sqrt(Math.Pow(verticalTanStd, 2.0)
                    + Math.Pow(horizontalTanStd, 2.0) + Math.Pow(refractionFactorStd, 2.0)
                    + Math.Pow(stdFromPointHeight, 2.0) + Math.Pow(stdToPointHeight, 2.0));

            // Circle to elliptic when radial error ellipse
            positiveEvolution *= oneSideVerticalFactor;

            // As in the slope variant, the root-sum-square is scaled by oneSideVerticalFactor.
            // Here the horizontal term uses d/cos²(v), the derivative of d·tan(v), so accuracy
            // worsens quickly as v approaches ±π/2.
            return positiveEvolution;
        }

        #endregion

        /// <summary>
        /// Standard units are radian for Angle, meter for Length, second for Time and radian
        /// accuracy for Angular_Accuracy. A null unit throws ArgumentNullException, and any other
        /// unit type throws NotSupportedException with a resource message.
        /// </summary>
        internal static double ToStandardValue(double inputValue, UnitDefinition unit)
        {
            if (null == unit)
            {
                throw new ArgumentNullException("unit");
            }

            double result;
            switch (unit.UnitType)
            {
                case MeasuringUnitType.Angle:
                    result = Conversion.FromUnitToUnit(inputValue, unit, UnitDefinitions.UnitDef(MeasuringUnit.Radian));
                    break;
                case MeasuringUnitType.Length:
                    result = Conversion.FromUnitToUnit(inputValue, unit, UnitDefinitions.UnitDef(MeasuringUnit.Meter));
                    break;
                case MeasuringUnitType.Time:
                    result = Conversion.FromUnitToUnit(inputValue, unit, UnitDefinitions.UnitDef(MeasuringUnit.Second));
                    break;
                case MeasuringUnitType.Angular_Accuracy:
                    result = Conversion.FromUnitToUnit(inputValue, unit, UnitDefinitions.UnitDef(MeasuringUnit.Radian_Accuracy));
                    break;
                default:
                    throw new NotSupportedException(String.Format(Properties.Resources.UnitTypeNotSupported, unit.UnitType));
            }

            return result;
        }

        /// <summary>
        /// Convert input value to its standard unit value. 
        /// For example, standard unit is meter and outputValue is 1000 when input 1 kilometer.
        /// </summary>
        /// <param name="inputValue">Input value</param>
        internal static double ToStandardValue(DoubleUnitData inputValue)
        {
            // Only the combination of no unit and NaN data returns NaN. A missing unit with real
            // data still reaches the overload above and throws ArgumentNullException.
            if (null == inputValue.unit && Double.IsNaN(inputValue.data))
            {
                return Double.NaN;
            }
            return ToStandardValue(inputValue.data, inputValue.unit);
        }

        /// <summary>
        /// Determine whether d1 is equal to d2.
        /// There will be slight errors in the calculations, so set the threshold.
        /// </summary>
        /// <param name="d1">double value to be compared.</param>
        /// <param name="d2">double value to be compared.</param>
        /// <returns>True if equals, false otherwise.</returns>
        internal static bool EqualsLazy(double d1, double d2)
        {
            // Delegates to the math library's tolerance comparison with a fixed 1e-09, so values
            // closer than that count as equal.
            return Mc.ToleranceEquals(d1, d2, 1e-09);
        }

        /// <summary>
        /// Millimetres to metres, for example 2500 to 2.5.
        /// </summary>
        internal static double ConvertLengthMMToInternal(double length)
        {
            return length / 1000;
        }

        /// <summary>
        /// Divides by 4000000/(2π), so 4000000 input units make a full circle. For example, 1000000
        /// gives π/2.
        /// </summary>
        internal static double ConvertAngleCCToInternal(double angle)
        {
            return angle / (4000000 / (Math.PI * 2));
        }
        #endregion

        #region Parameters helper functions

        /// <summary>
        /// Exactly three measure types count as angles, and every other one returns false.
        /// </summary>
        internal static bool IsAngleMeasure(DatTypeMeasure type)
        {
            switch (type)
            {
                case DatTypeMeasure.DIRECTION_ANGLE:
                case DatTypeMeasure.BEARING:
                case DatTypeMeasure.VERTICAL_ANGLE:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Group-level counterpart of IsAngleMeasure, covering the direction, bearing and vertical
        /// angle groups.
        /// </summary>
        internal static bool IsAngleGroup(DatTypeGroup type)
        {
            switch (type)
            {
                case DatTypeGroup.DirectionAngle:
                case DatTypeGroup.Bearing:
                case DatTypeGroup.VerticalAngle:
                    return true;
                default:
                    return false;
            }
        }

        internal static bool IsDistanceGroup(DatTypeGroup type)
        {
            switch (type)
            {
                case DatTypeGroup.Distance:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The horizontal and vertical lists share no group, so a group never returns true from
        /// both. A group in neither list returns false from both.
        /// </summary>
        internal static bool IsHorizontalTypeGroup(DatTypeGroup type)
        {
            switch (type)
            {
                case DatTypeGroup.DirectionAngle:
                case DatTypeGroup.Distance:
                case DatTypeGroup.Bearing:
                case DatTypeGroup.CoordinateTransformation:
                case DatTypeGroup.Coordinate:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// VerticalAngle counts as vertical here, while DirectionAngle and Bearing count as
        /// horizontal above.
        /// </summary>
        internal static bool IsVerticalTypeGroup(DatTypeGroup type)
        {
            switch (type)
            {
                case DatTypeGroup.VerticalAngle:
                case DatTypeGroup.HeightTransformation:
                case DatTypeGroup.HeightDifference:
                case DatTypeGroup.Height:
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #endregion
    }
}
