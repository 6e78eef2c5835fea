/*
 * Wraps a Math.NET Numerics matrix of doubles behind the small interface that the approximation
 * and adjustment use. Transpose, Invert, Clone, the solver and the operators each return a new
 * wrapper around a new Math.NET result. The indexer, get_Data and set_Data read and write the
 * wrapped storage in place.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.Matrices
{
    using System;
    using MathNet.Numerics.LinearAlgebra;

    /// <summary>
    /// A matrix of doubles for the approximation and adjustment; the algebra is done by
    /// Math.NET Numerics.
    /// </summary>
    internal sealed class Matrix
    {
        private readonly Matrix<double> data;

        private Matrix(Matrix<double> data)
        {
            this.data = data;
        }

        internal int RowCount
        {
            get { return data.RowCount; }
        }

        internal int ColumnCount
        {
            get { return data.ColumnCount; }
        }

        internal double this[int row, int column]
        {
            get { return data[row, column]; }
            set { data[row, column] = value; }
        }

        /// <summary>Creates a matrix of zeros.</summary>
        internal static Matrix CreateMatrix(MatrixType type, int rows, int columns)
        {
            // Only DiagonalMatrix gets diagonal storage. Every other MatrixType is built dense, so
            // the kind affects nothing but the storage.
            if (type == MatrixType.DiagonalMatrix)
            {
                return new Matrix(Matrix<double>.Build.Diagonal(rows, columns));
            }
            return new Matrix(Matrix<double>.Build.Dense(rows, columns));
        }

        /// <summary>
        /// Gives the same access as the indexer.
        /// </summary>
        internal double get_Data(int row, int column)
        {
            return data[row, column];
        }

        internal void set_Data(int row, int column, double value)
        {
            data[row, column] = value;
        }

        internal Matrix Transpose()
        {
            return new Matrix(data.Transpose());
        }

        internal Matrix Invert()
        {
            return new Matrix(data.Inverse());
        }

        internal Matrix Clone()
        {
            return new Matrix(data.Clone());
        }

        /// <summary>Solves this · x = <paramref name="rightSide"/> for x.</summary>
        internal Matrix LinearSystemSolve(Matrix rightSide)
        {
            // This matrix holds the coefficients, and rightSide may have several columns. The
            // result has one solution column for each of them.
            return new Matrix(data.Solve(rightSide.data));
        }

        /// <summary>
        /// Multiplies this matrix with <paramref name="other"/> but computes the diagonal of the
        /// product only; the result is a diagonal matrix.
        /// </summary>
        internal Matrix MultiplyToLazyDiagonal(Matrix other)
        {
            // The left matrix must have as many columns as the right has rows, as for a full
            // product.
            if (data.ColumnCount != other.data.RowCount)
            {
                throw new ArgumentException("The matrix sizes do not fit for a multiplication.", "other");
            }
            // Example: a 3×2 times a 2×4 gives a 3×4 diagonal result with size 3. Entries (0,0),
            // (1,1) and (2,2) are each one row-column dot product, and every other entry stays
            // zero without being computed.
            int size = System.Math.Min(data.RowCount, other.data.ColumnCount);
            Matrix<double> result = Matrix<double>.Build.Diagonal(data.RowCount, other.data.ColumnCount);
            for (int i = 0; i < size; i++)
            {
                result[i, i] = data.Row(i).DotProduct(other.data.Column(i));
            }
            return new Matrix(result);
        }

        public static Matrix operator *(Matrix left, Matrix right)
        {
            // The operators keep Math.NET's rules, so the dimensions must fit as they would there.
            return new Matrix(left.data * right.data);
        }

        public static Matrix operator +(Matrix left, Matrix right)
        {
            return new Matrix(left.data + right.data);
        }

        public static Matrix operator -(Matrix left, Matrix right)
        {
            return new Matrix(left.data - right.data);
        }
    }
}
