namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>One coefficient of an observation equation: the column of its unknown and its value.</summary>
    internal class MatrixValue
    {
        internal int colPos;

        internal double matrixValue;

        internal MatrixValue(int colPos, double matrixValue)
        {
            this.colPos = colPos;
            this.matrixValue = matrixValue;
        }
    }
}
