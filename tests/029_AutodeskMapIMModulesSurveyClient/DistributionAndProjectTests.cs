/*
 * Builds small survey data sets in an in-memory SQLite database and checks two dialog helpers
 * against them. The first test creates a project, a calculation project, a fixed station and three
 * new points. It marks one point as already distributed through a SurveyDistributedInfo row, then
 * checks that SurveyDistributions lists all three points and that PointNumbers counts the total,
 * the chosen rows, the inserts and the updates from the Distribute flags. The second test checks
 * that ProjectProxy reports an error for an empty name and writes the name to the database only on
 * Save.
 */
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer;
using Xunit;

namespace Tests.SurveyClient
{
    /// <summary>The distribution dialog's point numbers (DistributeCoordinate.xaml.cs) and the project rename dialog's proxy (EditProject.xaml.cs).</summary>
    public class DistributionAndProjectTests
    {
        /// <summary>
        /// Each instance gets its own in-memory database, and xUnit creates a new instance for each
        /// test, so the tests share no rows.
        /// </summary>
        private readonly TBConnection connection = new TBConnection(new Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite { FileName = ":memory:" });

        [Fact]
        public void PointNumbers_CountTheRowsChosenAndWhetherTheyAreNewOrUpdates()
        {
            SurveyProject project = SurveyProject.Create(connection);
            project.Save();
            SurveyCalculationProject calculation = SurveyCalculationProject.Create(connection);
            calculation.ProjectFID = project.FID;
            calculation.Save();
            SurveyTachymeterStation station = SurveyTachymeterStation.Create(connection, calculation.FID);
            station.Identifier = "100";
            station.Save();
            station.FieldPoint.PlaniType = PointCalcType.FixPoint;
            station.FieldPoint.Save();
            foreach (string identifier in new[] { "101", "102", "103" })
            {
                SurveyTachymeterMeasure measure = SurveyTachymeterMeasure.Create(connection, station);
                measure.FieldPoint.Identifier = identifier;
                measure.FieldPoint.PlaniType = PointCalcType.NewPoint;
                measure.FieldPoint.E = 10;
                measure.FieldPoint.N = 20;
                measure.Save();
            }
            // 103 was distributed by an earlier run.
            SurveyDistributedInfo info = SurveyDistributedInfo.Create(connection);
            info.CalculationProjectFID = calculation.FID;
            // Looks up the field point of 103 so the distributed-info row refers to it; Single
            // fails the test if that identifier is missing or repeated.
            info.FieldPointFID = SurveyDataObject.Select<SurveyFieldPoint>(connection, p => p.Identifier == "103").Single().FID;
            info.Save();

            var rows = new SurveyDistributions(connection, calculation, project);
            Assert.Equal(new[] { "101", "102", "103" }, rows.Select(r => r.Identifier).OrderBy(i => i));
            rows.Single(r => r.Identifier == "101").Distribute = true;
            rows.Single(r => r.Identifier == "103").Distribute = true;

            var numbers = new PointNumbers(rows);

            // Worked numbers: three rows are listed, and choosing 101 and 103 gives Selected 2.
            // 101 has no earlier distribution and counts as an insert; 103 has one and counts as
            // an update.
            Assert.Equal(3, numbers.Total);
            Assert.Equal(2, numbers.Selected);
            Assert.Equal(1, numbers.Insert);
            Assert.Equal(1, numbers.Update);
        }

        [Fact]
        public void ProjectProxy_KeepsTheNameUntilSaveAndRefusesAnEmptyOne()
        {
            SurveyProject project = SurveyProject.Create(connection);
            project.Name = "Old";
            project.Save();
            var proxy = new ProjectProxy(project);

            proxy.Name = "";
            Assert.NotNull(proxy.Error);
            proxy.Name = "New";
            Assert.Null(proxy.Error);
            // Re-reading the project by FID returns the stored name, which proves the proxy has
            // not written anything yet.
            Assert.Equal("Old", new SurveyProject(connection, project.FID).Name);

            proxy.Save();
            Assert.Equal("New", new SurveyProject(connection, project.FID).Name);
        }
    }
}
