/*
 * These tests cover the file-format plug-in base class by letting each test supply its own import
 * body. StepsPlugIn turns a delegate into StartImport. The Import helper writes the given lines to
 * a temporary file and calls ImportFile with metadata built around a saved instrument. ImportFile
 * runs the delegate against that file and the connection. The tests then read back the stored
 * file, session, measure and coordinate records. They also check the result message, the progress
 * and cancel handling, and the exceptions thrown for bad metadata or bad inserted values.
 */
using System;
using System.IO;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Xunit;

namespace Tests.SurveyImportAPI
{
    /// <summary>The progress display the import step hands to a plug-in.</summary>
    public class StatusDisplay : IStatusDisplay
    {
        /// <summary>
        /// The plug-in reads and writes these properties. The tests look only at Value, which
        /// ReadLine raises by the characters read, and at CancelRequested, which makes ReadLine
        /// stop.
        /// </summary>
        public string Status { get; set; }
        public int Value { get; set; }
        public bool CancelRequested { get; set; }
        public int Minimum { get; set; }
        public int Maximum { get; set; }
        public int UpdateInterval { get; set; }
    }

    /// <summary>A format plug-in whose import is the test's own steps.</summary>
    public class StepsPlugIn : FileFormatPlugIn
    {
        /// <summary>
        /// The delegate receives the plug-in itself so the steps can call its ReadLine and Insert
        /// methods. Its return value becomes StartImport's result, which ImportFile puts at the
        /// head of the message (see the warnings test).
        /// </summary>
        private readonly Func<StepsPlugIn, string> steps;

        public StepsPlugIn(TBConnection connection, Func<StepsPlugIn, string> steps) : base(connection)
        {
            this.steps = steps;
        }

        public override string FormatName { get { return "steps"; } }
        public override string Author { get { return "tests"; } }
        public override string StartImport() { return steps(this); }
    }

    public class FileFormatPlugInTests
    {
        /// <summary>
        /// xUnit creates a new instance of this class for every test, so each test builds its own
        /// connection to a ":memory:" SQLite database.
        /// </summary>
        private readonly TBConnection connection = new TBConnection(new Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite { FileName = ":memory:" });

        /// <summary>
        /// The instrument is saved before it goes into the metadata. Later tests rely on these
        /// exact values: CalculationProjectID 7 comes back as a control distance's ProjectFID, and
        /// "day 1" comes back as the stored file's Remark.
        /// </summary>
        internal static ImportMetadata Metadata(TBConnection connection, SurveyInstrumentType type, MeasuringUnit distanceUnit = MeasuringUnit.Meter)
        {
            SurveyInstrument instrument = SurveyInstrument.Create(connection, type);
            instrument.DistanceUnit = distanceUnit;
            instrument.Save();
            return new ImportMetadata { CalculationProjectID = 7, OperatorID = 3, Instrument = instrument, Remark = "day 1", FieldDate = new DateTime(2023, 6, 15) };
        }

        /// <summary>
        /// GetTempFileName creates an empty file, and WriteAllLines ends every line with
        /// Environment.NewLine. The progress arithmetic in the ReadLine test depends on that line
        /// ending.
        /// </summary>
        internal static FileInfo TempFile(params string[] lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return new FileInfo(path);
        }

        /// <summary>
        /// A null status is replaced by a fresh display. The lines come after the optional status,
        /// so any caller that passes lines must also pass a status, or null.
        /// </summary>
        private bool Import(Func<StepsPlugIn, string> steps, ImportMetadata metadata, out string message, StatusDisplay status = null, params string[] lines)
        {
            return new StepsPlugIn(connection, steps).ImportFile(TempFile(lines), metadata, status ?? new StatusDisplay(), out message);
        }

        [Fact]
        public void ImportFile_StoresFileRecordsAndReportsCounts()
        {
            string message;
            bool done = Import(p =>
            {
                // This single read is what the message reports as "1 lines read".
                p.ReadLine();
                // The identifier "100" and the height 1.5 come back as the session's field point
                // and InstrumentHeight.
                long station = p.InsertStation("100", "ST", 1.5, 20, 1013, Constant.NullDouble);
                // 1.6 comes back as TargetHeight, and 123.4567 comes back as an active measure
                // element's ObservationMeas.
                p.InsertMeasurement(station, "101", "TR", PointType.Detail, 1.6, 12.345, DistanceType.Slope, 123.4567, 98.7654, VAngleType.Zenith);
                return null;
            }, Metadata(connection, SurveyInstrumentType.Tachymeter), out message, null, "line");

            Assert.True(done);
            // The counts in the message follow this run: one ReadLine, one InsertStation, one
            // InsertMeasurement and no InsertCoordinate.
            Assert.Equal("1 lines read and 1 session, 1 measurements, 0 coordinates imported", message);
            SurveyFile file = SurveyDataObject.Select<SurveyFile>(connection, null)[0];
            Assert.Equal("day 1", file.Remark);
            SurveySession session = SurveyDataObject.Select<SurveySession>(connection, null)[0];
            Assert.Equal(file.FID, session.FileFID);
            Assert.Equal(1.5, session.InstrumentHeight);
            // The first session inserted in a file gets Ordering 1. The coordinate test shows the
            // second one gets 2.
            Assert.Equal(1, session.Ordering);
            Assert.Equal("100", new SurveyFieldPoint(connection, session.FieldPointFID).Identifier);
            SurveyMeasure measure = SurveyDataObject.Select<SurveyMeasure>(connection, null)[0];
            Assert.Equal(session.FID, measure.SessionFID);
            Assert.Equal(MeasureType.FirstFaceMeasurement, measure.SubType);
            Assert.Equal(1.6, measure.TargetHeight);
            Assert.Equal("101", new SurveyFieldPoint(connection, measure.FieldPointFID).Identifier);
            Assert.Contains(SurveyDataObject.Select<SurveyMeasureElement>(connection, e => e.MeasureFID == measure.FID),
                e => e.Active && e.ObservationMeas == 123.4567);
        }

        [Fact]
        public void ImportFile_WarningsMakeTheImportFail()
        {
            string message;
            // One non-empty warning is enough to make ImportFile return false. The empty warning
            // adds nothing to the message: had it been kept, the expected text would end with an
            // extra line break.
            bool done = Import(p => { p.AddErrorMessage("odd line"); p.AddErrorMessage(""); return "own text"; },
                Metadata(connection, SurveyInstrumentType.Tachymeter), out message);

            Assert.False(done);
            // The delegate's own text comes first, then the fixed heading, then one line per
            // non-empty warning. Each part ends with Environment.NewLine.
            Assert.Equal("own text" + Environment.NewLine + "Warning's occurred" + Environment.NewLine + "odd line" + Environment.NewLine, message);
        }

        [Fact]
        public void ImportFile_RejectsIncompleteMetadata()
        {
            string message;
            ImportMetadata metadata = Metadata(connection, SurveyInstrumentType.Tachymeter);
            // An operator of NullLong is refused with an ArgumentException that ImportFile throws,
            // rather than a false result with a message.
            metadata.OperatorID = Constant.NullLong;
            Assert.Throws<ArgumentException>(() => Import(p => null, metadata, out message));

            metadata = Metadata(connection, SurveyInstrumentType.Tachymeter);
            // The unit is changed after Save, on the in-memory instrument only. A unit of 0 is
            // then refused with an ImportException.
            metadata.Instrument.DistanceUnit = 0;
            Assert.Throws<ImportException>(() => Import(p => null, metadata, out message));
        }

        [Fact]
        public void ReadLine_CountsLinesAndProgressAndStopsOnCancel()
        {
            StatusDisplay status = new StatusDisplay();
            string message;
            Import(p =>
            {
                // The file holds "abc" and "de". The third read hits the end of the file and
                // returns null, yet it still counts, so CurrentLine is 3.
                Assert.Equal("abc", p.ReadLine());
                Assert.Equal("de", p.ReadLine());
                Assert.Null(p.ReadLine());
                Assert.Equal(3, p.CurrentLine);
                // Value counts characters read including line breaks: 3 + 2 + 2 × NewLine.Length,
                // which is 9 with a two-character NewLine.
                Assert.Equal(5 + 2 * Environment.NewLine.Length, status.Value);
                // The same status object is passed to the next import, so its cancel flag is still
                // set there.
                status.CancelRequested = true;
                return null;
            }, Metadata(connection, SurveyInstrumentType.Tachymeter), out message, status, "abc", "de");

            Import(p =>
            {
                // With cancel already requested, ReadLine returns null at once and CurrentLine
                // stays 0, even though the file holds a line.
                Assert.Null(p.ReadLine());
                Assert.Equal(0, p.CurrentLine);
                return null;
            }, Metadata(connection, SurveyInstrumentType.Tachymeter), out message, status, "abc");
        }

        [Fact]
        public void ThrowImportException_AbortsTheImport()
        {
            string message;
            // ThrowImportException ends the import by throwing, and the exception carries the
            // error messages collected so far.
            var aborted = Assert.Throws<ImportException>(() => Import(p => { p.AddErrorMessage("bad"); p.ThrowImportException(); return null; },
                Metadata(connection, SurveyInstrumentType.Tachymeter), out message));
            // The user is told why.
            Assert.Contains("bad", aborted.Message);
        }

        [Fact]
        public void SelectedInstrumentType_FollowsTheInstrumentKind()
        {
            string message;
            // Starting from 0 means that a property left unread would fail the comparison with
            // Gnss.
            InstrumentType selected = 0;
            Import(p => { selected = p.SelectedInstrumentType; return null; }, Metadata(connection, SurveyInstrumentType.GPSMobileDevice), out message);
            Assert.Equal(InstrumentType.Gnss, selected);
        }

        [Fact]
        public void InsertMeasurement_NeedsHorizontalAngleAndTachymeterSession()
        {
            string message;
            Assert.Throws<ImportMeasurementException>(() => Import(p =>
            {
                long station = p.InsertStation("100", "ST", 1.5, 20, 1013, 0.001);
                // A NullDouble horizontal angle is refused with ImportMeasurementException.
                p.InsertMeasurement(station, "101", "TR", PointType.Detail, 1.6, 12.345, DistanceType.Slope, Constant.NullDouble, 98.7654, VAngleType.Zenith);
                return null;
            }, Metadata(connection, SurveyInstrumentType.Tachymeter), out message));

            Assert.Throws<ImportMeasurementSessionTypeException>(() => Import(p =>
            {
                // Under a GPS mobile device, the parameterless InsertStation makes a session that
                // InsertMeasurement refuses for its type.
                long session = p.InsertStation();
                p.InsertMeasurement(session, "101", "TR", PointType.Detail, 1.6, 12.345, DistanceType.Slope, 10, 98.7654, VAngleType.Zenith);
                return null;
            }, Metadata(connection, SurveyInstrumentType.GPSMobileDevice), out message));

            // With a tachymeter, the parameterless InsertStation on its own already throws
            // ImportMeasurementException.
            Assert.Throws<ImportMeasurementException>(() => Import(p => { p.InsertStation(); return null; },
                Metadata(connection, SurveyInstrumentType.Tachymeter), out message));
        }

        [Fact]
        public void InsertCoordinate_StoresGnssCoordinatesAndNeedsEastNorth()
        {
            string message;
            Import(p =>
            {
                p.InsertStation();
                long second = p.InsertStation();
                // The coordinate goes into the second session, which is why that session's
                // Ordering is 2. A NullDouble height leaves the height element inactive.
                p.InsertCoordinate(second, "201", "FC", PointType.Base, 100.5, 200.25, Constant.NullDouble);
                return null;
            }, Metadata(connection, SurveyInstrumentType.GPSMobileDevice), out message);

            SurveyGPSMeasure gps = SurveyDataObject.Select<SurveyGPSMeasure>(connection, null)[0];
            Assert.Equal(200.25, gps.NorthMeasured);
            Assert.False(gps.HeightElementActive);
            Assert.Equal("201", gps.FieldPoint.Identifier);
            // The coordinate's session comes back with UseRot1 set to ManualOff.
            Assert.Equal(SurveyTransCalcPara.ManualOff, gps.Session.UseRot1);
            Assert.Equal(2, gps.Session.Ordering);

            ImportCoordinateException missing = Assert.Throws<ImportCoordinateException>(() => Import(p =>
            {
                // A NullDouble northing is refused, and the exception's message names the point,
                // here "202".
                p.InsertCoordinate(p.InsertStation(), "202", "FC", PointType.Base, 100.5, Constant.NullDouble, 5);
                return null;
            }, Metadata(connection, SurveyInstrumentType.GPSMobileDevice), out message));
            Assert.Contains("202", missing.Message);

            Assert.Throws<ImportCoordinateSessionTypeException>(() => Import(p =>
            {
                // A station made with tachymeter values gives a session that InsertCoordinate
                // refuses for its type.
                p.InsertCoordinate(p.InsertStation("100", "ST", 1.5, 20, 1013, 0.001), "203", "FC", PointType.Base, 1, 2, 3);
                return null;
            }, Metadata(connection, SurveyInstrumentType.Tachymeter), out message));
        }

        [Fact]
        public void InsertControlDistance_ConvertsToProjectUnitAndNeedsBothEnds()
        {
            string message;
            // The instrument measures in feet and the check below expects meters: 10 × 0.3048 =
            // 3.048, compared to 9 decimals. The null second argument is accepted.
            Import(p => { p.InsertControlDistance("1", null, "2", "FC", 10); return null; },
                Metadata(connection, SurveyInstrumentType.Tachymeter, MeasuringUnit.distanceUnitFeet), out message);

            SurveyControlDistance distance = SurveyDataObject.Select<SurveyControlDistance>(connection, null)[0];
            Assert.Equal(3.048, distance.ObservationMeas, 9);
            Assert.Equal(7, distance.ProjectFID);

            ImportControlDistanceException noEnd = Assert.Throws<ImportControlDistanceException>(() => Import(p =>
            {
                // An empty to-identifier is refused, and the message names the from-end as
                // "fromIdentifier 1".
                p.InsertControlDistance("1", null, "", null, 10);
                return null;
            }, Metadata(connection, SurveyInstrumentType.Tachymeter), out message));
            Assert.Contains("fromIdentifier 1", noEnd.Message);
        }
    }
}
