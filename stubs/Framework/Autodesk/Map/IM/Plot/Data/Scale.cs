// Stand-in for the framework's plot scale 1:n: converts lengths between model (world) and paper.
using System;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Plot.Data
{
    public class Scale
    {
        public Scale(double numerator, double denominator)
        {
            if (numerator <= 0 || denominator <= 0 || double.IsNaN(numerator) || double.IsNaN(denominator))
                throw new ArgumentException("A scale needs a numerator and a denominator greater than 0.");
            Numerator = numerator;
            Denominator = denominator;
        }

        public double Numerator { get; }

        public double Denominator { get; }

        /// <summary>The denominator of the scale written as 1:n.</summary>
        public double NormalizedDenominator => Denominator / Numerator;

        /// <summary>The length on paper (in the paper unit) of a model length (in the model unit).</summary>
        public double GetPaperLength(double modelLength, MeasuringUnit modelUnit, MeasuringUnit paperUnit)
        {
            return Conversion.FromUnitToUnit(modelLength / NormalizedDenominator, modelUnit, paperUnit);
        }

        /// <summary>The model length (in the model unit) of a length on paper (in the paper unit).</summary>
        public double GetModelLength(double paperLength, MeasuringUnit paperUnit, MeasuringUnit modelUnit)
        {
            return Conversion.FromUnitToUnit(paperLength * NormalizedDenominator, paperUnit, modelUnit);
        }

        public override string ToString() => "1:" + NormalizedDenominator.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
