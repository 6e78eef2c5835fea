/*
 * Tests UpdateStandardDeviations, which gathers one item per instrument from a calculation
 * project's observation groups. It also tests UpdateStandardDeviationLogic, which writes the
 * values entered on those items to the measurements of the project's sessions. The helpers create
 * instruments with a given distance unit, groups that carry an accuracy for an instrument, and a
 * station with one measure. The tests cover conversion between the instrument's and the document's
 * distance units, which instrument kinds get items, and the failure for a group whose instrument
 * does not exist.
 */
using System.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer;
using Xunit;
using GroupType = Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyObservationGroup.SurveyObservationGroupType;

namespace Tests.SurveyClient
{
    /// <summary>The standard deviation dialog's work: one item per instrument of the project's groups, new values written to the sessions' measurements.</summary>
    public class UpdateStandardDeviationTests
    {
        /// <summary>
        /// Each test instance has its own in-memory database, and the constructor saves a
        /// calculation project in it for every test.
        /// </summary>
        private readonly TBConnection connection = new TBConnection(new Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite { FileName = ":memory:" });
        private readonly SurveyCalculationProject project;

        public UpdateStandardDeviationTests()
        {
            project = SurveyCalculationProject.Create(connection);
            project.Save();
        }

        private SurveyInstrument Instrument(SurveyInstrumentType type, MeasuringUnit distanceUnit)
        {
            SurveyInstrument instrument = SurveyInstrument.Create(connection, type);
            // The type's name serves as the instrument name, and every instrument uses Gon for
            // angles.
            instrument.Name = type.ToString();
            instrument.DistanceUnit = distanceUnit;
            instrument.AngleUnit = MeasuringUnit.Gon;
            instrument.Save();
            return instrument;
        }

        /// <summary>A group with its accuracy (an angle group's StandardDeviation, a distance group's constant part StandardDeviation1).</summary>
        private void Group(GroupType type, long instrumentFid, double standardDeviation, bool active = true)
        {
            SurveyObservationGroup group = SurveyObservationGroup.Create(connection, project, type, instrumentFid);
            group.Active = active;
            // Both fields are set so this one helper serves every group type.
            group.StandardDeviation = standardDeviation;
            group.StandardDeviation1 = standardDeviation;
            group.Save();
        }

        private SurveyTachymeterMeasure Station(SurveyInstrument instrument)
        {
            // The station is created under the calculation project, so it is among the
            // project.Sessions that the update walks.
            SurveyTachymeterStation station = SurveyTachymeterStation.Create(connection, project.FID);
            station.Identifier = "100";
            station.InstrumentFID = instrument.FID;
            station.Save();
            SurveyTachymeterMeasure measure = SurveyTachymeterMeasure.Create(connection, station);
            measure.FieldPoint.Identifier = "101";
            measure.Save();
            return measure;
        }

        [Fact]
        public void Update_WritesTheNewTachymeterValuesInTheInstrumentsUnits()
        {
            // The instrument measures in feet; the document shows meters.
            SurveyInstrument tachymeter = Instrument(SurveyInstrumentType.Tachymeter, MeasuringUnit.distanceUnitFeet);
            Group(GroupType.Distance, tachymeter.FID, 0.01);
            Group(GroupType.HorizontalAngle, tachymeter.FID, 0.0005);
            SurveyTachymeterMeasure measure = Station(tachymeter);

            var items = new UpdateStandardDeviations(connection, project, new SurveyInstruments(connection));
            var item = Assert.IsType<UpdateStandardDeviationTachymeter>(Assert.Single(items));
            Assert.Same(item, items[tachymeter.FID]);
            // The a priori values come from the groups, shown in the document's unit.
            Assert.Equal(0.003048, item.APrioriSDDistanceParamA, 9);
            Assert.Equal(0.0005, item.APrioriSDHorizontalAngle, 9);
            // IsUpdateValuesSet stays false until a new value is entered on some item.
            Assert.False(items.IsUpdateValuesSet);

            // Worked numbers the other way: 0.6096 meters entered ÷ 0.3048 = 2.0 feet, the value
            // stored on the distance element.
            item.NewStandardDeviationDistanceParamA = 0.6096;
            item.NewStandardDeviationHorizontalAngle = 0.0003;
            Assert.True(items.IsUpdateValuesSet);
            UpdateStandardDeviationLogic.UpdateMeasureStandardDeviation(project.Sessions, items);

            // The measure is reloaded from the database so the assertions see the stored values
            // and not the in-memory object.
            SurveyTachymeterMeasure stored = SurveyTachymeterMeasure.Load(connection, new SurveyMeasure(connection, measure.FID));
            Assert.Equal(2.0, stored.DistanceElement.StandardDeviation1, 9);
            Assert.Equal(0.0003, stored.HzAngleElement.StandardDeviation1, 9);
            // A value left empty is not written.
            Assert.Equal(measure.VAngleElement.StandardDeviation1, stored.VAngleElement.StandardDeviation1);
        }

        [Fact]
        public void Items_GatherTheActiveGroupsPerInstrumentAndSkipOtherKinds()
        {
            SurveyInstrument tachymeter = Instrument(SurveyInstrumentType.Tachymeter, MeasuringUnit.Meter);
            SurveyInstrument gnss = Instrument(SurveyInstrumentType.Gnss, MeasuringUnit.Meter);
            SurveyInstrument pc = Instrument(SurveyInstrumentType.PC, MeasuringUnit.Meter);
            Group(GroupType.Distance, tachymeter.FID, 0.002);
            Group(GroupType.VerticalAngle, tachymeter.FID, 0.001);
            Group(GroupType.GnssPosition, gnss.FID, 0.02);
            Group(GroupType.Distance, pc.FID, 0.005);
            Group(GroupType.Centering, gnss.FID, 0.1, active: false);

            var items = new UpdateStandardDeviations(connection, project, new SurveyInstruments(connection));

            // Worked count: the tachymeter and GNSS instruments get items and the PC instrument
            // does not, which gives two items.
            Assert.Equal(2, items.Count);
            Assert.IsType<UpdateStandardDeviationTachymeter>(items[tachymeter.FID]);
            Assert.IsType<UpdateStandardDeviationTransformation>(items[gnss.FID]);
            // The indexer returns null for an instrument without an item instead of throwing.
            Assert.Null(items[pc.FID]);
            Assert.Equal(0.002, ((UpdateStandardDeviationTachymeter)items[tachymeter.FID]).APrioriSDDistanceParamA, 9);
            Assert.Equal(0.001, ((UpdateStandardDeviationTachymeter)items[tachymeter.FID]).APrioriSDVerticalAngle, 9);
        }

        [Fact]
        public void Items_FailForAGroupOfAnUnknownInstrument()
        {
            // No instrument is saved under FID 987654, so SurveyInstruments has no entry for it.
            Group(GroupType.Distance, 987654, 0.002);
            Assert.Throws<KeyNotFoundException>(() => new UpdateStandardDeviations(connection, project, new SurveyInstruments(connection)));
        }
    }
}
