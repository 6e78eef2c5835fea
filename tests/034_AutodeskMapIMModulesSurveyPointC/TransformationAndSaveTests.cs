/*
 * Tests the point-calculation library directly, with no survey document involved. It covers a GPS
 * session transformed onto fixed points, saving a project into SQLite tables, loading parameters
 * from XML, and angle and model-test helpers. Many of the members used are not public, so
 * CallInternal finds them by name and argument types through reflection and passes on what they
 * throw. The save tests build a temporary database file from a schema script shipped beside the
 * tests and delete the file afterwards. Without that script, Save must fail.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Autodesk.Map.IM.Data;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using Autodesk.Map.IM.Modules.Survey.PointCalculation;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
using Xunit;

namespace Tests.PointCalculation
{
    public class TransformationAndSaveTests
    {
        /// <summary>
        /// Picks the single method, public or not and static or instance, whose name and parameter
        /// count match and whose parameter types accept each non-null argument; Single throws when
        /// none or several match. A Type passed as target means a static call with a null instance.
        /// </summary>
        private static object CallInternal(object target, string method, params object[] arguments)
        {
            Type type = target as Type ?? target.GetType();
            MethodInfo info = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .Single(m => m.Name == method && m.GetParameters().Length == arguments.Length
                             && m.GetParameters().Zip(arguments, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(ok => ok));
            try
            {
                return info.Invoke(target is Type ? null : target, arguments);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the method's own exception instead of the reflection wrapper, so
                // Assert.Throws can check its type.
                throw e.InnerException;
            }
        }

        /// <summary>
        /// A GPS session measured three fixed points and one new point in its own frame, shifted,
        /// turned (by a little, or by more than a quarter turn) and scaled by 1.00002 against the
        /// project's frame.
        /// </summary>
        [Theory]
        [InlineData(0.01)]
        [InlineData(2.5)]
        public void GpsSessionIsTransformedOntoTheFixedPoints(double rotation)
        {
            var network = new NetworkBuilder();
            // Three points are flagged fixed; point 11 is the only one passed false, and its
            // position must be found through the session.
            var points = new[]
            {
                network.Point(1, 2600000, 1200000, 500, true),
                network.Point(2, 2600300, 1200050, 510, true),
                network.Point(3, 2600100, 1200250, 505, true),
                network.Point(11, 2600180, 1200120, double.NaN, false),
            };
            DatSession gps = network.Session(301, DatTypeSession.GPS);
            // Marks the four transformation parameters the test expects back from the
            // compensation: shift in E and N, the first rotation and the E scale.
            gps.UseDeltaE = gps.UseDeltaN = gps.UseRot1 = gps.UseScaleE = SessionTransCalcPara.New;
            double scale = 1.00002, shiftE = 12.5, shiftN = -7.25;
            foreach (DatCoordinate point in points)
            {
                // Coordinates are taken relative to 2600000 / 1200000 before turning, so the
                // rotation acts about that origin and not about the coordinate system's zero.
                double east = point.Easting - 2600000, north = point.Northing - 1200000;
                // Local = shift + scale · rotation · global, with the rotation in radians: point 2
                // (300, 50) with rotation 0.01 gives 12.5 + 1.00002 · (299.985 + 0.49999), about
                // 312.991.
                double localEast = shiftE + scale * (Math.Cos(rotation) * east + Math.Sin(rotation) * north);
                double localNorth = shiftN + scale * (-Math.Sin(rotation) * east + Math.Cos(rotation) * north);
                // Every point, 11 included, gets an easting and a northing observation with
                // standard deviation 0.005, keyed by the point's ID.
                network.Measure(gps, DatTypeMeasure.EastingCoordinate_Transformation, point, null, localEast, 0.005, NetworkBuilder.Meter, point.ID);
                network.Measure(gps, DatTypeMeasure.NorthingCoordinate_Transformation, point, null, localNorth, 0.005, NetworkBuilder.Meter, point.ID);
            }
            DatCoordinate newPoint = points[3];
            // Cleared only after its observations were made from the true position, so
            // approximation has to rebuild them from the session.
            newPoint.Easting = newPoint.Northing = double.NaN;

            network.Project.Approximate(Determinations.PlanimetryWithoutDistanceReduction);
            // Approximation without distance reduction already matches to one decimal place.
            Assert.Equal(2600180, newPoint.EastingApproximation, 1);
            Assert.Equal(1200120, newPoint.NorthingApproximation, 1);

            ResCompensation result = network.Project.Compensate(true);

            ResCoordinate adjusted = result.ResultCoordinates.Single(c => c.ID == 11);
            Assert.Equal(2600180, adjusted.EastingCompensation, 3);
            Assert.Equal(1200120, adjusted.NorthingCompensation, 3);
            ResSession session = result.ResultSessions.Single(s => s.ID == 301);
            // With 2.5 rad, beyond a quarter turn, the same six-decimal match shows the solution
            // is not limited to small angles.
            Assert.Equal(rotation, session.Rot1, 6);
            Assert.Equal(scale, session.ScaleE, 7);
            Assert.True(session.StdRot1 >= 0);
        }

        [Fact]
        public void SaveClearsAndFillsTheCalculationTables()
        {
            // A unique file name for each run keeps the tests apart, and finally deletes the file
            // even when an assert fails.
            string file = Path.Combine(Path.GetTempPath(), "pc034-" + Guid.NewGuid().ToString("N") + ".sqlite");
            try
            {
                using (var connection = new TBConnection(new SQLite { FileName = file }))
                {
                    connection.Open();
                    using (IDbCommand create = connection.CreateCommand())
                    {
                        // Creates the calculation tables from the schema script copied beside the
                        // test assembly.
                        create.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "PointCalculation.sql"));
                        create.ExecuteNonQuery();
                    }
                    NetworkBuilder network = NetworkBuilder.TerrestrialNetwork(out _, out _);
                    network.Project.Approximate(Determinations.PlanimetryWithoutDistanceReduction);
                    network.Project.Compensate(true);

                    // Saving twice still leaves single sets of rows below, for example one
                    // compensation row, so Save replaces earlier rows instead of appending.
                    CallInternal(network.Project, "Save", connection);
                    CallInternal(network.Project, "Save", connection);

                    Func<string, long> count = table =>
                    {
                        using (IDbCommand query = connection.CreateCommand())
                        {
                            query.CommandText = "SELECT COUNT(*) FROM " + table;
                            return Convert.ToInt64(query.ExecuteScalar());
                        }
                    };
                    Assert.Equal(5, count("TB_SUR_PC_COORDINATE"));
                    Assert.Equal(2, count("TB_SUR_PC_SESSION"));
                    Assert.Equal(12, count("TB_SUR_PC_MEASURE"));
                    Assert.Equal(1, count("TB_SUR_PC_RES_COMP"));
                    Assert.Equal(2, count("TB_SUR_PC_RES_COORD"));
                    Assert.Equal(12, count("TB_SUR_PC_RES_MEASURE"));
                    Assert.Equal(2, count("TB_SUR_PC_RES_SESSION"));
                    using (IDbCommand query = connection.CreateCommand())
                    {
                        // Session 101 of the terrestrial network is read back, with its type
                        // stored as the enum's numeric value, together with its project id.
                        query.CommandText = "SELECT id_type_session, id_project FROM TB_SUR_PC_SESSION WHERE id = 101";
                        using (IDataReader reader = query.ExecuteReader())
                        {
                            Assert.True(reader.Read());
                            Assert.Equal((long)DatTypeSession.Terrestrial, reader.GetInt64(0));
                            Assert.Equal(7, reader.GetInt64(1));
                        }
                    }
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SaveIntoMissingTablesReportsAPersistenceError()
        {
            string file = Path.Combine(Path.GetTempPath(), "pc034-" + Guid.NewGuid().ToString("N") + ".sqlite");
            try
            {
                using (var connection = new TBConnection(new SQLite { FileName = file }))
                {
                    connection.Open();
                    NetworkBuilder network = NetworkBuilder.TerrestrialNetwork(out _, out _);

                    // No schema script is run here, so the tables Save writes to are absent.
                    Assert.Throws<PersistenceException>(() => CallInternal(network.Project, "Save", connection));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ParametersHaveDefaultsAndLoadFromXml()
        {
            var parameters = new Parameters();
            Assert.Equal(3.5, parameters.MaxWi);
            Assert.Equal(5, parameters.MaxIterations);
            // The table name is read through its getter method, get_ResCompensation, because it is
            // reached only by reflection here.
            Assert.Equal("TB_SUR_PC_RES_COMP", CallInternal(parameters, "get_ResCompensation"));

            // Each SET element is given a value; REDUCTION_SYSTEM_ID escapes its angle brackets,
            // and the loaded value shows them unescaped.
            string xml = "<PARAMETERS><SET><DBDATABASE>d</DBDATABASE><DBUSER>u</DBUSER><DBPASSWORD>p</DBPASSWORD><DBSERVICE>s</DBSERVICE>" +
                "<MAX_WI>4.1</MAX_WI><ERROR_SECOND_TYPE>0.2</ERROR_SECOND_TYPE><MAX_COORD_INCREASE>0.001</MAX_COORD_INCREASE><MAX_ITERATIONS>9</MAX_ITERATIONS>" +
                "<APPR_ORIENTATION_THRESHOLD>0.001</APPR_ORIENTATION_THRESHOLD><REFRACTION_COEFFICIENT>0.12</REFRACTION_COEFFICIENT>" +
                "<STD_REFRACTION_COEFFICIENT>0.05</STD_REFRACTION_COEFFICIENT><ONESIDEVERTICALFACTOR>1.5</ONESIDEVERTICALFACTOR>" +
                "<TABLE_DAT_COORDINATE>C</TABLE_DAT_COORDINATE><TABLE_DAT_MEASURE>M</TABLE_DAT_MEASURE><TABLE_DAT_REFERENCE_FRAME>F</TABLE_DAT_REFERENCE_FRAME>" +
                "<TABLE_DAT_SESSION>S</TABLE_DAT_SESSION><TABLE_RES_COMPENSATION>RC</TABLE_RES_COMPENSATION><TABLE_RES_COORDINATE>RK</TABLE_RES_COORDINATE>" +
                "<TABLE_RES_MEASURE>RM</TABLE_RES_MEASURE><TABLE_RES_SESSION>RS</TABLE_RES_SESSION><REDUCTION_SYSTEM_ID>&lt;SpecificReduction&gt;CH1903LV03</REDUCTION_SYSTEM_ID></SET></PARAMETERS>";
            CallInternal(parameters, "LoadFileInformation", new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            Assert.Equal(4.1, parameters.MaxWi);
            Assert.Equal(9, parameters.MaxIterations);
            Assert.Equal("RC", CallInternal(parameters, "get_ResCompensation"));
            Assert.Equal("<SpecificReduction>CH1903LV03", parameters.ReductionSystemID);

            // A SET with no elements is refused with a ParametersException.
            Assert.Throws<ParametersException>(() => CallInternal(parameters, "LoadFileInformation", new MemoryStream(Encoding.UTF8.GetBytes("<PARAMETERS><SET/></PARAMETERS>"))));
        }

        [Fact]
        public void ToolConvertsAnglesAndTestsTheModel()
        {
            // Tool is looked up by its full name in the assembly that holds ProProject.
            Type tool = typeof(ProProject).Assembly.GetType("Autodesk.Map.IM.Modules.Survey.PointCalculation.Tool");

            // 10°30m0s is 10.5 degrees, that is 10.5 · π / 180 radians; an S prefix gives a
            // negative angle, -π/180 for S1°.
            Assert.Equal(10.5 * Math.PI / 180, (double)CallInternal(tool, "DegreeMinuteSecondToRadian", "10°30m0s"), 12);
            Assert.Equal(-Math.PI / 180, (double)CallInternal(tool, "DegreeMinuteSecondToRadian", "S1°"), 12);
            // Mean of directions on both sides of north.
            Assert.Equal(0.0085, (double)CallInternal(tool, "MeanAngle", new[] { 2 * Math.PI - 0.083, 0.1 }), 4);
            // s0 = 1 is the expected value: the test probability is about one half; far off, it drops to 0.
            Assert.InRange((double)CallInternal(tool, "ModelTestChi2Probability", 10.0, 1.0), 0.4, 0.6);
            // With s0 = 3 the probability falls below 0.001.
            Assert.True((double)CallInternal(tool, "ModelTestChi2Probability", 10.0, 3.0) < 0.001);
        }
    }
}
