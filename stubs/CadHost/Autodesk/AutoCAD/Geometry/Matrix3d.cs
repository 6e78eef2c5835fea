// Stand-in for the CAD host's 3D transformation matrix: 4 x 4 values, row by row.
using System;
using System.Linq;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Matrix3d : IEquatable<Matrix3d>
    {
        private readonly double[] values;

        public Matrix3d(double[] data)
        {
            if (data == null || data.Length != 16) throw new ArgumentException("A matrix has 16 values", nameof(data));
            values = (double[])data.Clone();
        }

        public static Matrix3d Identity => new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });

        /// <summary>Moves by the vector (x, y, z).</summary>
        public static Matrix3d Displacement(double x, double y, double z) => new Matrix3d(new double[] { 1, 0, 0, x, 0, 1, 0, y, 0, 0, 1, z, 0, 0, 0, 1 });

        public double this[int row, int column] => (values ?? Identity.values)[row * 4 + column];

        /// <summary>The inverse, by Gauss-Jordan elimination; a singular matrix throws.</summary>
        public Matrix3d Inverse()
        {
            double[] a = (double[])(values ?? Identity.values).Clone();
            double[] inverse = (double[])Identity.values.Clone();
            for (int column = 0; column < 4; column++)
            {
                int pivot = Enumerable.Range(column, 4 - column).OrderByDescending(r => Math.Abs(a[r * 4 + column])).First();
                if (Math.Abs(a[pivot * 4 + column]) < 1e-12) throw new InvalidOperationException("The matrix has no inverse");
                Swap(a, pivot, column);
                Swap(inverse, pivot, column);
                double factor = a[column * 4 + column];
                for (int k = 0; k < 4; k++)
                {
                    a[column * 4 + k] /= factor;
                    inverse[column * 4 + k] /= factor;
                }
                for (int row = 0; row < 4; row++)
                {
                    if (row == column) continue;
                    double f = a[row * 4 + column];
                    for (int k = 0; k < 4; k++)
                    {
                        a[row * 4 + k] -= f * a[column * 4 + k];
                        inverse[row * 4 + k] -= f * inverse[column * 4 + k];
                    }
                }
            }
            return new Matrix3d(inverse);
        }

        private static void Swap(double[] m, int row1, int row2)
        {
            for (int k = 0; k < 4; k++)
            {
                double t = m[row1 * 4 + k];
                m[row1 * 4 + k] = m[row2 * 4 + k];
                m[row2 * 4 + k] = t;
            }
        }

        public bool Equals(Matrix3d other) => (values ?? Identity.values).SequenceEqual(other.values ?? Identity.values);

        public override bool Equals(object obj) => obj is Matrix3d other && Equals(other);

        public override int GetHashCode() => (values ?? Identity.values).Aggregate(17, (h, v) => h * 31 + v.GetHashCode());

        public static bool operator ==(Matrix3d left, Matrix3d right) => left.Equals(right);

        public static bool operator !=(Matrix3d left, Matrix3d right) => !left.Equals(right);
    }
}
