using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.DAL.Queries;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Reports.SurfaceDefinition.Properties;

namespace Autodesk.Map.IM.Reports.SurfaceDefinition
{
    /// <summary>
    /// The point classes of a configuration, and the rows of the vertex definitions that the
    /// polygon and line calculations write.
    /// </summary>
    internal static class CommonSurfaceSelection
    {
        /// <summary>The point classes of the configuration read last by <see cref="GetPointFeatureClasses"/>.</summary>
        public static List<FeatureClass> mArrayPointFeatureClasses = new List<FeatureClass>();

        /// <summary>
        /// Reads the point classes of the named configuration into <see cref="mArrayPointFeatureClasses"/>.
        /// False, after telling the user, when the configuration names no point class of the database.
        /// </summary>
        public static bool GetPointFeatureClasses(string configName, Document document)
        {
            mArrayPointFeatureClasses = new List<FeatureClass>();
            object ids;
            using (IDbCommand command = document.Connection.CreateCommand())
            {
                command.CommandText = "SELECT POINT_F_CLASS_IDS FROM " + DocumentPlugIn.TB_SURFACE_CONFIG_TABLE + " WHERE NAME = @name";
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@name";
                parameter.Value = configName;
                command.Parameters.Add(parameter);
                ids = command.ExecuteScalar();
            }
            foreach (string id in Convert.ToString(ids, CultureInfo.InvariantCulture).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                FeatureClass pointClass = document.Connection.FeatureClasses[Convert.ToInt64(id.Trim(), CultureInfo.InvariantCulture)];
                if (pointClass != null)
                    mArrayPointFeatureClasses.Add(pointClass);
            }
            if (mArrayPointFeatureClasses.Count == 0)
            {
                MessageBox.Show(string.Format(Resources.NoPointFeatureClasses, configName), ProductInfo.CurrentProductName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one row per vertex of the feature, numbered from 1 in the given order: the vertex's
        /// coordinates and the first feature of the point classes that lies on it (no point when none does).
        /// </summary>
        internal static void WriteVertices(TBConnection connection, Feature feature, List<FeatureClass> pointClasses, IList<LinePoint> vertices)
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                var vertex = new Point(vertices[i].X, vertices[i].Y);
                Feature point = pointClasses.SelectMany(c => c.GetFeatures(Condition.AnyInteract(new QField("GEOM"), vertex))).FirstOrDefault();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "INSERT INTO " + DocumentPlugIn.TB_SURFACE_DEF_TABLE
                        + " (FID_SURFACE, SEQUENCE, X, Y, FID_POINT, F_CLASS_ID_POINT) VALUES (@fid, @sequence, @x, @y, @point, @pointClass)";
                    object[] values = { feature.FID, i + 1, vertex.X, vertex.Y, point?.FID, point?.FeatureClass.ID };
                    string[] names = { "@fid", "@sequence", "@x", "@y", "@point", "@pointClass" };
                    for (int p = 0; p < names.Length; p++)
                    {
                        IDbDataParameter parameter = command.CreateParameter();
                        parameter.ParameterName = names[p];
                        parameter.Value = values[p] ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
