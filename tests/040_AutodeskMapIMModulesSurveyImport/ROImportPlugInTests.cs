/*
 * Tests the RO survey import plug-in against an in-memory SQLite TBConnection. Row and Station
 * build fixed-width 72-column records. Import saves instrument metadata with the chosen angle
 * unit, writes the lines to a temporary file and runs ImportFile, which returns success plus a
 * summary or warning text. The tests then read back sessions, measures, measure elements, GPS
 * coordinates and control distances. They also check warnings, the limit on messages, the errors
 * that stop an import, and the ROTools fixed-column readers on their own.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Import.RO;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Tests.SurveyImportAPI;
using Xunit;

namespace Tests.ROImport
{
    public class ROImportPlugInTests
    {
        /// <summary>
        /// xUnit makes a new instance for each fact, so each test starts with an empty database;
        /// within one test, rows from earlier imports stay and are counted by later asserts.
        /// </summary>
        private readonly TBConnection connection = new TBConnection(new Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite { FileName = ":memory:" });

        /// <summary>A 72-column record: the code, then texts at their 1-based columns.</summary>
        private static string Row(string code, params object[] fields)
        {
            // Starts from 72 blanks and writes the record code from column 1.
            char[] line = new string(' ', 72).ToCharArray();
            code.CopyTo(0, line, 0, code.Length);
            // fields alternates a 1-based column and a text, so each step takes a pair;
            // Station("100", ...) puts "100" at index 4, which is column 5.
            for (int i = 0; i < fields.Length; i += 2)
            {
                string text = (string)fields[i + 1];
                text.CopyTo(0, line, (int)fields[i] - 1, text.Length);
            }

            // Column 72 of every record is set to '0'.
            line[71] = '0';
            return new string(line);
        }

        private static string Station(string identifier, string controls)
        {
            // Identifier at column 5, the code "ST" at column 25 and the control characters from
            // column 31.
            return Row("ST", 5, identifier, 25, "ST", 31, controls);
        }

        private bool Import(ROImportPlugIn plugIn, SurveyInstrumentType type, MeasuringUnit angleUnit, out string message, params string[] lines)
        {
            // The instrument's angle unit is saved before the import, so the plug-in reads the
            // unit chosen by the test.
            ImportMetadata metadata = FileFormatPlugInTests.Metadata(connection, type);
            metadata.Instrument.AngleUnit = angleUnit;
            metadata.Instrument.Save();
            return plugIn.ImportFile(FileFormatPlugInTests.TempFile(lines), metadata, new StatusDisplay(), out message);
        }

        private bool Import(SurveyInstrumentType type, out string message, params string[] lines)
        {
            // Uses a fresh plug-in and gon angles, for tests that do not care about either.
            return Import(new ROImportPlugIn(connection), type, MeasuringUnit.Gon, out message, lines);
        }

        private void Abort(SurveyInstrumentType type, params string[] lines)
        {
            string message;
            // Passes only if the import throws ImportException; a false return fails the assert.
            Assert.Throws<ImportException>(() => Import(type, out message, lines));
        }

        private List<SurveyMeasureElement> Elements(SurveyMeasure measure)
        {
            // Only active elements of the given measure count.
            return SurveyDataObject.Select<SurveyMeasureElement>(connection, e => e.MeasureFID == measure.FID && e.Active);
        }

        [Fact]
        public void StartImport_StoresStationMeasurementsAndControlDistances()
        {
            string message;
            // Seven lines are counted (comment, ST, NP, AP, N2, KO, "99"), so reading ends at "99"
            // and "not read" is never read.
            bool done = Import(SurveyInstrumentType.Tachymeter, out message,
                "* construction layout",
                Station("100", "ih1.55 hc2 dc1 te20 dr960"),
                Row("NP", 15, "101", 25, "TR", 31, "zh1.6 lv0.5", 45, "12.345", 55, "123.4567", 64, "98.7654"),
                Row("AP", 5, "200", 25, "TR", 55, "50.0"),
                Row("N2", 15, "101", 25, "TR", 45, "12.346", 55, "323.4567", 64, "301.2346"),
                Row("KO", 5, "101", 15, "102", 43, "25.5", 55, "TR", 61, "TR"),
                "99",
                "not read");

            Assert.True(done, message);
            // NP, AP and N2 give the 3 measurements; the KO record becomes a control distance
            // instead.
            Assert.Equal("7 lines read and 1 session, 3 measurements, 0 coordinates imported", message);
            SurveySession session = Assert.Single(SurveyDataObject.Select<SurveySession>(connection, null));
            // ih1.55, te20 and dr960 are stored as 1.55, 20 and 0.96.
            Assert.Equal(new[] { 1.55, 20, 0.96 }, new[] { session.InstrumentHeight, session.Temperature, session.Pressure });
            Assert.Equal("100", new SurveyFieldPoint(connection, session.FieldPointFID).Identifier);

            List<SurveyMeasure> measures = SurveyDataObject.Select<SurveyMeasure>(connection, null);
            Assert.Equal(3, measures.Count);
            // measures are in file order: NP, then AP (first face), then N2 (second face).
            Assert.Equal(MeasureType.FirstFaceMeasurement, measures[1].SubType);
            Assert.Equal(MeasureType.SecondFaceMeasurement, measures[2].SubType);
            // "zh1.6 lv0.5" in the NP record gives target height 1.6 and length offset 0.5.
            Assert.Equal(new[] { 1.6, 0.5 }, new[] { measures[0].TargetHeight, measures[0].LengthOffset });
            List<SurveyMeasureElement> first = Elements(measures[0]);
            // With the station's dc1 the distance is stored as slope, and with hc2 the vertical
            // angle as zenith.
            Assert.Contains(first, e => DistanceType.Slope.Equals(e.Type) && e.ObservationMeas == 12.345);
            Assert.Contains(first, e => VAngleType.Zenith.Equals(e.Type) && e.ObservationMeas == 98.7654);
            Assert.Contains(first, e => e.ObservationMeas == 123.4567);
            SurveyFieldPoint connecting = new SurveyFieldPoint(connection, measures[1].FieldPointFID);
            Assert.Equal("200", connecting.Identifier);
            // The point of the AP record is stored with the Base point type.
            Assert.Equal((SurveyPointType)PointType.Base, connecting.Type);
            // Offsets hold for their own line only.
            Assert.Equal(Constant.NullDouble, measures[2].LengthOffset);

            SurveyControlDistance distance = Assert.Single(SurveyDataObject.Select<SurveyControlDistance>(connection, null));
            // KO: from-point at column 5, to-point at 15, distance at 43 and from field code at
            // 55.
            Assert.Equal(new[] { "101", "102", "TR" }, new[] { distance.FromIdentifier, distance.ToIdentifier, distance.FromFieldCode });
            Assert.Equal(25.5, distance.ObservationMeas);
        }

        [Fact]
        public void StartImport_StoresCoordinatesInAnImplicitStation()
        {
            string message;
            // K records for a GPS instrument need no ST record; they go into one session the
            // import makes itself.
            Assert.True(Import(SurveyInstrumentType.GPSMobileDevice, out message,
                Row("K", 15, "301", 25, "PP", 29, "1", 31, "2600000.123", 43, "1200000.456", 64, "450.25"),
                Row("K", 15, "302", 25, "PP", 29, "5", 31, "2600010.000", 43, "1200010.000")), message);

            Assert.Equal("3 lines read and 1 session, 0 measurements, 2 coordinates imported", message);
            List<SurveyGPSMeasure> coordinates = SurveyDataObject.Select<SurveyGPSMeasure>(connection, null);
            // Column 31 holds east, 43 north and 64 height.
            Assert.Equal(new[] { 1200000.456, 450.25 }, new[] { coordinates[0].NorthMeasured, coordinates[0].HeightMeasured });
            // The code at column 29 decides the type: "1" gives NewPoint and "5" gives BasePoint.
            Assert.Equal((SurveyPointType)PointType.NewPoint, coordinates[0].FieldPoint.Type);
            Assert.Equal("302", coordinates[1].FieldPoint.Identifier);
            Assert.Equal((SurveyPointType)PointType.BasePoint, coordinates[1].FieldPoint.Type);
            // Both coordinates share the one implicit session.
            Assert.Equal(coordinates[0].Session.FID, coordinates[1].Session.FID);
        }

        [Fact]
        public void ControlCharacters_ResetAtEachStationAndSkipLinesWithoutVerticalType()
        {
            string message;
            // Three stations, each with its own control characters: valid ones, an invalid "dc12"
            // and "hc5".
            bool done = Import(SurveyInstrumentType.Tachymeter, out message,
                Station("100", "ih1.55 hc2 dc1"),
                Row("NP", 15, "101", 25, "TR", 55, "100.0"),
                Station("110", "dc12"),
                Row("NP", 15, "111", 25, "TR", 55, "100.0"),
                Station("120", "hc5"),
                Row("NP", 15, "121", 25, "TR", 55, "100.0", 64, "-1.234"));

            // Warnings make the result false, but the import goes on to the end.
            Assert.False(done);
            Assert.Contains("Line 3 has an invalid format of the control characters dc.", message);
            Assert.Contains("No vertical angle type control characters (hc) for line 4.", message);
            List<SurveySession> sessions = SurveyDataObject.Select<SurveySession>(connection, null);
            // Instrument height is set only by the first station's ih; the later stations get none
            // after the reset.
            Assert.Equal(new[] { 1.55, Constant.NullDouble, Constant.NullDouble }, sessions.Select(s => s.InstrumentHeight));
            List<SurveyMeasure> measures = SurveyDataObject.Select<SurveyMeasure>(connection, null);
            Assert.Equal(2, measures.Count);
            // "hc5": the vertical columns hold a height difference.
            Assert.Equal(new[] { -1.234, 100.0 }, Elements(measures[1]).Select(e => e.ObservationMeas).OrderBy(v => v));
        }

        [Fact]
        public void StartImport_StopsAfterFiveMessagesCountedPerImport()
        {
            ROImportPlugIn plugIn = new ROImportPlugIn(connection);
            string message;
            // Five records too short to read, then a station with invalid control characters,
            // which gives the sixth message.
            string[] lines = Enumerable.Range(1, 5).Select(i => "short").Concat(new[] { Station("100", "dc12") }).ToArray();
            Assert.Throws<ImportException>(() => Import(plugIn, SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message, lines));

            // Five warnings, the sixth that stops the import, and the reason of the stop.
            Assert.Equal(7, plugIn.CountErrorMessage);

            // The same plug-in is reused, but messages are counted again per import, so one short
            // line only warns and the import returns false without throwing.
            Assert.False(Import(plugIn, SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message, "short"));
            Assert.Contains("Line 1 has a wrong measure line length.", message);
        }

        [Fact]
        public void StartImport_StopsOnFormatErrors()
        {
            // A measurement before any station, an unknown code, a station for a coordinate instrument.
            Abort(SurveyInstrumentType.Tachymeter, Row("NP", 15, "101", 25, "TR", 55, "100.0"));
            // A record code that is not known.
            Abort(SurveyInstrumentType.Tachymeter, Row("XY"));
            Abort(SurveyInstrumentType.GPSMobileDevice, Station("100", "hc2"));
            // A station without identifier.
            Abort(SurveyInstrumentType.Tachymeter, Station("000", "hc2"));
            // None of the four aborted imports stored a session.
            Assert.Empty(SurveyDataObject.Select<SurveySession>(connection, null));

            // A distance without distance type stops after its station is stored.
            Abort(SurveyInstrumentType.Tachymeter, Station("100", "hc2"), Row("NP", 15, "101", 25, "TR", 45, "10.0", 55, "100.0"));
            // The NP record has a distance at column 45, but the station gives no dc, so the
            // import stops after the session is stored and before the measure.
            Assert.Single(SurveyDataObject.Select<SurveySession>(connection, null));
            Assert.Empty(SurveyDataObject.Select<SurveyMeasure>(connection, null));
        }

        [Fact]
        public void CheckTachymeterMeasure_SkipsAnglesBeyondTheFullCircleOfTheImportUnit()
        {
            string message;
            // In gon the full circle is 400: 450.0 is out of range and skipped, 380.0 is kept,
            // leaving one measure.
            Assert.False(Import(SurveyInstrumentType.Tachymeter, out message,
                Station("100", "hc2"), Row("NP", 15, "101", 25, "TR", 55, "450.0"), Row("NP", 15, "102", 25, "TR", 55, "380.0")));
            Assert.Contains("The horizontal angle in line 2 is out of range.", message);
            Assert.Single(SurveyDataObject.Select<SurveyMeasure>(connection, null));

            // In degrees the full circle is 360: 380.0 is out of range as a horizontal angle, and
            // 370.0 as a vertical one.
            Assert.False(Import(new ROImportPlugIn(connection), SurveyInstrumentType.Tachymeter, MeasuringUnit.Degree, out message,
                Station("100", "hc2"), Row("NP", 15, "103", 25, "TR", 55, "380.0"), Row("NP", 15, "104", 25, "TR", 55, "90.0", 64, "370.0")));
            Assert.Contains("The horizontal angle in line 2 is out of range.", message);
            Assert.Contains("The vertical angle in line 3 is out of range.", message);
        }

        [Fact]
        public void FetchCodeData_ReadsFixedColumns()
        {
            // Columns are 1-based: '+' at 1, '-' at 2, "  12.5" at 3 to 8, "0042" at 10 to 13 and
            // "007" at 15 to 17.
            string line = "+-  12.5 0042 007 ";
            Assert.Equal(new[] { 1, -1 }, new[] { ROTools.FetchSignData(line, 1), ROTools.FetchSignData(line, 2) });
            Assert.Equal(12.5, ROTools.FetchDoubleCodeData(line, 3, 6, "distance", 1));
            // A field of two blanks reads as NullDouble, while the blank int field below throws.
            Assert.Equal(Constant.NullDouble, ROTools.FetchDoubleCodeData(line, 3, 2, "distance", 1));
            Assert.Equal(42, ROTools.FetchIntCodeData(line, 10, 4, "code", 1));
            Assert.Equal(42L, ROTools.FetchLongCodeData(line, 10, 4, "code", 1));
            Assert.Equal((byte)7, ROTools.FetchByteCodeData(line, 15, 3, "code", 1));
            // Columns 14 to 18 hold " 007 ", which comes back as "7".
            Assert.Equal("7", ROTools.FetchStringCodeData(line, 14, 5));
        }

        [Fact]
        public void FetchCodeData_RejectsNonNumericFields()
        {
            // The field " 1x.5" starts at column 2, and the message gives that start position and
            // the line number passed in.
            ROFormatException error = Assert.Throws<ROFormatException>(() => ROTools.FetchDoubleCodeData("  1x.5  ", 2, 5, "Distance", 3));
            Assert.Equal("RO format: Distance in line 3 contains a non-numerical character from position 2.", error.Message);
            // An all-blank field is rejected for int, unlike for double.
            Assert.Throws<ROFormatException>(() => ROTools.FetchIntCodeData("    ", 1, 4, "code", 1));
            Assert.Throws<ROFormatException>(() => ROTools.FetchByteCodeData("a", 1, 1, "code", 1));
        }
    }
}
