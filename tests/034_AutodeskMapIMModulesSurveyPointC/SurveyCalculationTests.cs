/*
 * Runs the survey calculation steps on a small tachymeter network that is built in a fresh
 * database for each test. The constructor stores three fixed points and an unknown point P. It
 * then adds set-ups on A and B whose directions, slope distances and zenith angles are computed
 * exactly from the true coordinates, so results can be checked to millimetres. Each test may first
 * alter the shared points or measures, then calls CalculateApproximate or CalculateCompensation on
 * a SurveyCalculation over the project. It reads the stored results back through Reload or SQL,
 * and Dispose closes the application afterwards.
 */
using System;
using System.Data;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Tests.IndustryModelDataEditor;
using Xunit;

namespace Tests.PointCalculation
{
    /// <summary>The calculation steps as the survey wizard starts them: through the survey API's SurveyCalculation on a project of the open document.</summary>
    [Collection("Framework start")]
    public class SurveyCalculationTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own database and
        /// document, which Dispose closes again.
        /// </summary>
        private readonly Document document = Workspace.Open(Workspace.CreateDatabase("T"));
        private readonly SurveyCalculationProject project;
        private readonly SurveyFieldPoint newPoint;
        /// <summary>
        /// Assigned in the constructor for each set-up's pointing at P. Set-up B runs second, so
        /// B's direction is the one kept, which the identical-point and faulty-observation tests
        /// rely on.
        /// </summary>
        private SurveyMeasureElement directionToNewPoint;

        /// <summary>
        /// Fixed points A, B, C and a new point P (true position 2600100 / 1200080 / 501); set-ups
        /// on A and B (instrument and targets 1.6 m high) observe the others with a direction,
        /// a slope distance and a zenith angle, in gon.
        /// </summary>
        public SurveyCalculationTests()
        {
            TBConnection connection = document.Connection;
            project = SurveyCalculationProject.Create(connection);
            project.ReductionSystemID = "<SpecificReduction>CH1903LV95";
            project.CalculatePlanimetry = project.CalculateHeights = true;
            project.Save();
            SurveyInstrument instrument = SurveyInstrument.Create(connection, SurveyInstrumentType.Tachymeter);
            instrument.StdHzAngle = 0.001;
            instrument.StdVAngle = 0.002;
            instrument.ParamA = 0.002;
            instrument.ParamC = 2;
            instrument.StdHeight = 0.001;
            instrument.Save();
            SurveyFieldPoint a = Point(connection, "A", 2600000, 1200000, 500), b = Point(connection, "B", 2600200, 1200000, 502);
            SurveyFieldPoint c = Point(connection, "C", 2600000, 1200200, 498);
            newPoint = Point(connection, "P", 2600100, 1200080, 501);
            newPoint.PlaniType = newPoint.AltiType = PointCalcType.NewPoint;
            // P's stored coordinates are overwritten with double.MinValue, so only a calculation
            // can give them real values; the faulty-observation test checks that E still holds
            // this value.
            newPoint.E = newPoint.N = newPoint.H = double.MinValue;
            newPoint.Save();
            // Observations must come from P's true position because its stored coordinates are no
            // longer real; the other points use their stored values.
            Func<SurveyFieldPoint, double[]> truth = p => p == newPoint ? new[] { 2600100.0, 1200080, 501 } : new[] { p.E, p.N, p.H };
            // Orientations are in gon and differ per set-up, so measured directions differ from
            // bearings by a different amount at each set-up.
            foreach (var setup in new[] { new { Station = a, Orientation = 37.5 }, new { Station = b, Orientation = 212.3 } })
            {
                SurveySession session = SurveySession.Create(connection, true, SurveySessionType.Tachymeter);
                session.ProjectFID = project.FID;
                session.FieldPointFID = setup.Station.FID;
                session.InstrumentFID = instrument.FID;
                session.InstrumentHeight = 1.6;
                session.CenteringError = 0.001;
                session.Save();
                // Each set-up points at the three other points, giving six pointings and six
                // zenith angles in all, the count the compensation test asserts.
                foreach (SurveyFieldPoint target in new[] { a, b, c, newPoint }.Where(t => t != setup.Station))
                {
                    double[] from = truth(setup.Station), to = truth(target);
                    double horizontal = Math.Sqrt(Math.Pow(to[0] - from[0], 2) + Math.Pow(to[1] - from[1], 2));
                    // Atan2 of east over north gives a bearing clockwise from north, converted to
                    // gon: A to P has dE 100 and dN 80, about 57.05 gon.
                    double bearing = Math.Atan2(to[0] - from[0], to[1] - from[1]) * 200 / Math.PI;
                    SurveyTachymeterMeasure pointing = SurveyTachymeterMeasure.Create(connection, session);
                    pointing.Measure.FieldPointFID = target.FID;
                    pointing.Measure.TargetHeight = 1.6;
                    // C#'s % keeps the sign of the dividend, so adding 400 and taking % again maps
                    // into [0, 400): B to A has bearing -100, minus 212.3 is -312.3, giving 87.7.
                    Set(pointing.HzAngleElement, null, ((bearing - setup.Orientation) % 400 + 400) % 400);
                    // Instrument and target are both 1.6 m high, so they cancel and the slope
                    // distance uses the plain height difference.
                    Set(pointing.DistanceElement, DistanceType.Slope, Math.Sqrt(horizontal * horizontal + Math.Pow(to[2] - from[2], 2)));
                    // Zenith is 100 gon minus the elevation angle: A to P rises 1 m over about
                    // 128.06 m, which is about 0.497 gon, so the zenith is about 99.503.
                    Set(pointing.VAngleElement, VAngleType.Zenith, 100 - Math.Atan2(to[2] - from[2], horizontal) * 200 / Math.PI);
                    pointing.Save();
                    if (target == newPoint)
                    {
                        directionToNewPoint = pointing.HzAngleElement;
                    }
                }
            }
        }

        public void Dispose()
        {
            document.Application.Dispose();
        }

        /// <summary>
        /// Stores a point as fixed in plan and height; the constructor turns P into a new point
        /// afterwards.
        /// </summary>
        private static SurveyFieldPoint Point(TBConnection connection, string identifier, double east, double north, double height)
        {
            SurveyFieldPoint point = SurveyFieldPoint.Create(connection);
            point.Identifier = identifier;
            point.PlaniType = point.AltiType = PointCalcType.FixPoint;
            point.E = east;
            point.N = north;
            point.H = height;
            point.Save();
            return point;
        }

        /// <summary>
        /// Type is an Enum parameter so directions can pass null while distances and vertical
        /// angles pass their kind; each element is also marked active.
        /// </summary>
        private static void Set(SurveyMeasureElement element, Enum type, double value)
        {
            element.Type = type;
            element.ObservationMeas = value;
            element.Active = true;
        }

        /// <summary>
        /// Reads the point afresh by FID, so asserts see what the calculation stored rather than
        /// the test's in-memory object.
        /// </summary>
        private SurveyFieldPoint Reload(SurveyFieldPoint point)
        {
            return new SurveyFieldPoint(document.Connection, point.FID);
        }

        [Fact]
        public void CalculateApproximateWritesTheNewPointsPositionAndHeight()
        {
            new SurveyCalculation(project, document.Application.Documents).CalculateApproximate();

            SurveyFieldPoint calculated = Reload(newPoint);
            // P's stored coordinates were double.MinValue, so values within 1 cm of the truth can
            // only come from the approximation.
            Assert.Equal(2600100, calculated.E, 0.01);
            Assert.Equal(1200080, calculated.N, 0.01);
            Assert.Equal(501, calculated.H, 0.01);
            Assert.Equal(CalculationSteps.ApproximationSucceed, project.CurrentCalculationStep);
        }

        [Fact]
        public void AFailedApproximationStaysAtItsStepWithItsMessages()
        {
            // No point has a known position: no session can be approximated.
            foreach (SurveyFieldPoint point in new SurveyFieldPoints(document.Connection, project))
            {
                point.PlaniType = point.AltiType = PointCalcType.NewPoint;
                point.Save();
            }

            new SurveyCalculation(project, document.Application.Documents).CalculateApproximate();

            // The project's step stays at ImportMeasurementsStart instead of moving on to
            // ApproximationSucceed as in the first test.
            Assert.Equal(CalculationSteps.ImportMeasurementsStart, project.CurrentCalculationStep);
            Assert.Contains(project.Messages, m => m.LevelMsg == SurveyMessage.SurveyMessageLevel.Error);
        }

        [Fact]
        public void CalculateCompensationAdjustsTheNetworkAndSavesItsResults()
        {
            new SurveyCalculation(project, document.Application.Documents).CalculateCompensation();

            SurveyFieldPoint adjusted = Reload(newPoint);
            // The observations are exact, so the adjustment lands within 2 mm in plan and 5 mm in
            // height.
            Assert.Equal(2600100, adjusted.E, 0.002);
            Assert.Equal(1200080, adjusted.N, 0.002);
            Assert.Equal(501, adjusted.H, 0.005);
            Assert.DoesNotContain(project.Messages, m => m.LevelMsg == SurveyMessage.SurveyMessageLevel.Error);
            using (IDbCommand query = document.Connection.CreateCommand())
            {
                // The FID is concatenated into the SQL as a number, and the result table is read
                // directly rather than through the business objects.
                query.CommandText = "SELECT COUNT(*), MIN(easting), MAX(height) FROM TB_SUR_PC_RES_COORD WHERE id = " + newPoint.FID;
                using (IDataReader reader = query.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    // One row for the position's adjustment, one for the height's.
                    Assert.Equal(2, reader.GetInt64(0));
                    Assert.Equal(2600100, reader.GetDouble(1), 0.002);
                    Assert.Equal(501, reader.GetDouble(2), 0.005);
                }
            }

            // The height adjustment's own count and test: a zenith angle from A and B to each other point.
            Assert.Equal(6, project.NumberOfObservationsAlt);
            Assert.NotEqual(SurveyCompensationResult.NoMeasurementsFound, project.CompensationResultAltimetry.Chi2Test);
        }

        [Fact]
        public void IdenticalPointsAreCalculatedAsTheirMainPoint()
        {
            // The set-up on B measured the new point under a field point of its own.
            SurveyFieldPoint copy = SurveyFieldPoint.Create(document.Connection);
            // Carries P's identifier; after FindIdenticalPoints, P becomes its main point.
            copy.Identifier = "P";
            copy.PlaniType = copy.AltiType = PointCalcType.NewPoint;
            copy.E = copy.N = copy.H = double.MinValue;
            copy.Save();
            // Loads the whole measure behind B's direction to P, so the direction, distance and
            // zenith angle all move to the copy.
            SurveyMeasure fromB = new SurveyMeasure(document.Connection, directionToNewPoint.MeasureFID);
            fromB.FieldPointFID = copy.FID;
            fromB.Save();
            var calculation = new SurveyCalculation(project, document.Application.Documents);
            // The parameterless anonymous delegate fits the callback's signature and always
            // answers UseFirstPoint; the second callback ignores each pair.
            calculation.FindIdenticalPoints(delegate { return ConnectWhenFieldCodesAreNotIdentical.UseFirstPoint; }, pair => { });

            calculation.CalculateCompensation();

            Assert.Equal(newPoint.FID, Reload(copy).MainPointFID);
            Assert.Equal(2600100, Reload(newPoint).E, 0.002);
            // One unknown observed from both set-ups: the direction from B is controlled.
            SurveyMeasureBaseElement result = SurveyDataObject.Select<SurveyMeasureBaseElement>(document.Connection, e => e.FidMeasureElement == directionToNewPoint.FID).Single();
            // The result row of the direction element, found by that element's FID, must show a ZI
            // above zero.
            Assert.True(result.ZI > 0.0);
        }

        [Fact]
        public void FaultyObservationsAreReportedAsSurveyDataWithTheirMessages()
        {
            // Using double.MinValue as an observed direction makes the calculation throw a
            // SurveyDataException.
            directionToNewPoint.ObservationMeas = double.MinValue;
            directionToNewPoint.Save();

            Assert.Throws<SurveyDataException>(() => new SurveyCalculation(project, document.Application.Documents).CalculateApproximate());
            Assert.Contains(project.Messages, m => m.LevelMsg == SurveyMessage.SurveyMessageLevel.Error);
            Assert.Equal(double.MinValue, Reload(newPoint).E);
        }
    }
}
