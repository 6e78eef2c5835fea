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

        public static Matrix3d Displacement(Vector3d vector) => Displacement(vector.X, vector.Y, vector.Z);

        /// <summary>
        /// From the plane of the normal to the world: the columns are the plane's X and Y axes and the normal. The X axis
        /// is world Y (near the Z axis, within 1/64) or world Z crossed with the normal.
        /// </summary>
        public static Matrix3d PlaneToWorld(Vector3d normal)
        {
            Vector3d n = normal.GetNormal();
            Vector3d x = (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? Vector3d.YAxis : Vector3d.ZAxis).CrossProduct(n).GetNormal();
            Vector3d y = n.CrossProduct(x);
            return new Matrix3d(new[] { x.X, y.X, n.X, 0, x.Y, y.Y, n.Y, 0, x.Z, y.Z, n.Z, 0, 0, 0, 0, 1 });
        }

        /// <summary>The turn by the angle (radians, counterclockwise looking against the axis) about the axis through the centre.</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var turn = new Matrix3d(new[]
            {
                t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0,
                0, 0, 0, 1
            });
            Vector3d toCenter = center.GetAsVector();
            return Displacement(toCenter) * turn * Displacement(-toCenter);
        }

        /// <summary>The system the matrix maps the world's axes to.</summary>
        public CoordinateSystem3d CoordinateSystem3d => new CoordinateSystem3d(Vector3d.XAxis.TransformBy(this));

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var product = new double[16];
            for (int row = 0; row < 4; row++)
                for (int column = 0; column < 4; column++)
                    for (int k = 0; k < 4; k++)
                        product[row * 4 + column] += a[row, k] * b[k, column];
            return new Matrix3d(product);
        }

        /// <summary>
        /// A default Matrix3d has no array here and reads as the identity in the indexer, Inverse,
        /// Equals and GetHashCode, unlike the host's struct, whose default value is all zeros.
        /// </summary>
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

        /// <summary>Scales by the factor around the centre.</summary>
        public static Matrix3d Scaling(double scaleAll, Point3d center)
        {
            Vector3d toCenter = center.GetAsVector();
            return Displacement(toCenter) * new Matrix3d(new[] { scaleAll, 0, 0, 0, 0, scaleAll, 0, 0, 0, 0, scaleAll, 0, 0, 0, 0, 1 }) * Displacement(-toCenter);
        }

        public static bool operator ==(Matrix3d left, Matrix3d right) => left.Equals(right);

        public static bool operator !=(Matrix3d left, Matrix3d right) => !left.Equals(right);
    }
}
