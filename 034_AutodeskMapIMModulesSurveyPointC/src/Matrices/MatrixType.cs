namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.Matrices
{
    /// <summary>
    /// How a matrix is used. A <see cref="DiagonalMatrix"/> holds only its diagonal (a weight
    /// matrix); every other kind is stored in full.
    /// </summary>
    internal enum MatrixType
    {
        Normal,
        Local,
        Double,
        SingleCol,
        FullMatrix,
        DiagonalMatrix
    }
}
