/*
 * Feeds Leica GSI text lines to the survey import plug-in and checks both what it stores in an
 * in-memory SQLite survey database and the message it returns. Each line is a block of words; a
 * word starts with its index, such as 21 for the horizontal angle, then has a unit code after the
 * dots and a signed eight-digit value. Measure builds a measurement line, and DetailBlock follows
 * it with the point's code block. Import saves the instrument type and angle unit into fresh
 * metadata and imports the lines from a temporary file. Results are read back by selecting survey
 * objects from the same connection.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Tests.SurveyImportAPI;
using Xunit;

namespace Tests.LeicaGSI
{
    public class LeicaGSIPlugInTests
    {
        private const string Project = "410001+00000001 42....+00000001 43....+00000001 44....+00150623 45....+00001430 46....+00000OPA 47....+0000TS30 ";
        /// <summary>
        /// The session asserted in the first test takes its field point identifier 100 and its
        /// instrument height 1.5 from this line.
        /// </summary>
        private const string Station = "410002+00000002 42....+00000001 43....+00000003 44....+00000100 45....+00001500 46....+00000010 ";
        /// <summary>
        /// Code block that follows a measurement and gives it a point code and a target height; its
        /// 1600 becomes the target height 1.6 in the first test. Swapping its block code 20 in word
        /// 43 for 24 gives the unsupported-code warning.
        /// </summary>
        private const string DetailBlock = "410004+00000004 42....+00000002 43....+00000020 44....+00000020 45....+00001600 ";

        /// <summary>
        /// xUnit builds a new object for each test, so each test gets its own in-memory database.
        /// </summary>
        private readonly TBConnection connection = new TBConnection(new Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite { FileName = ":memory:" });

        private static string Measure(string point, string words)
        {
            // For example, Measure("101", w) gives "110003+00000101 " followed by w, with the
            // point number padded to eight digits.
            return "110003+" + point.PadLeft(8, '0') + " " + words;
        }

        /// <summary>
        /// The angle unit is saved on the import's instrument before the file is read; the unit
        /// tests below show that words are checked and converted against it.
        /// </summary>
        private bool Import(LeicaGSIPlugIn plugIn, SurveyInstrumentType type, MeasuringUnit angleUnit, out string message, params string[] lines)
        {
            ImportMetadata metadata = FileFormatPlugInTests.Metadata(connection, type);
            metadata.Instrument.AngleUnit = angleUnit;
            metadata.Instrument.Save();
            return plugIn.ImportFile(FileFormatPlugInTests.TempFile(lines), metadata, new StatusDisplay(), out message);
        }

        /// <summary>
        /// Makes a new plug-in for each call; the abort test passes its own plug-in to reuse one
        /// across imports.
        /// </summary>
        private bool Import(SurveyInstrumentType type, MeasuringUnit angleUnit, out string message, params string[] lines)
        {
            return Import(new LeicaGSIPlugIn(connection), type, angleUnit, out message, lines);
        }

        private List<SurveyMeasureElement> Elements(SurveyMeasure measure)
        {
            // Only the active elements of the given measurement are read.
            return SurveyDataObject.Select<SurveyMeasureElement>(connection, e => e.MeasureFID == measure.FID && e.Active);
        }

        [Fact]
        public void StartImport_StoresStationAndPolarMeasurements()
        {
            string message;
            // Project, station, a measurement with its code block, and a second measurement that
            // has no code block after it.
            bool done = Import(SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message,
                Project, Station,
                Measure("101", "21...2+12345678 22...2+09876543 31...0+00012345 "), DetailBlock,
                Measure("102", "21...2+20000000 "));

            Assert.True(done, message);
            Assert.Equal("6 lines read and 1 session, 2 measurements, 0 coordinates imported", message);
            SurveySession session = Assert.Single(SurveyDataObject.Select<SurveySession>(connection, null));
            Assert.Equal(1.5, session.InstrumentHeight);
            Assert.Equal("100", new SurveyFieldPoint(connection, session.FieldPointFID).Identifier);

            List<SurveyMeasure> measures = SurveyDataObject.Select<SurveyMeasure>(connection, null);
            Assert.Equal(2, measures.Count);
            Assert.Equal(MeasureType.ObservationsToCoordinateDerivation, measures[0].SubType);
            // Word 21 in unit 2 gives 123.45678 and word 22 gives 98.76543, so unit 2 places five
            // decimals; word 31 in unit 0 gives 12.345, three decimals.
            Assert.Equal(new[] { 12.345, 98.76543, 123.45678 }, Elements(measures[0]).Select(e => e.ObservationMeas).OrderBy(v => v));
            // The second measurement has no code block of its own: it takes the previous one's words.
            SurveyFieldPoint second = new SurveyFieldPoint(connection, measures[1].FieldPointFID);
            Assert.Equal("102", second.Identifier);
            Assert.Equal("20", second.FieldCode);
            Assert.Equal(1.6, measures[1].TargetHeight);
            Assert.Equal(200.0, Assert.Single(Elements(measures[1])).ObservationMeas);
        }

        [Fact]
        public void StartImport_StoresGnssCoordinates()
        {
            string message;
            // The GNSS device takes coordinate words 81 and 82 instead of angles, and the sign
            // carries over, so -00012345 becomes -12.345.
            Assert.True(Import(SurveyInstrumentType.GPSMobileDevice, MeasuringUnit.Gon, out message,
                "410001+00000001 42....+00000001 43....+00000005 ",
                Measure("201", "81...0-00012345 82...0+00067890 "), DetailBlock), message);

            SurveyGPSMeasure gps = Assert.Single(SurveyDataObject.Select<SurveyGPSMeasure>(connection, null));
            Assert.Equal(-12.345, gps.EastMeasured);
            Assert.Equal(67.89, gps.NorthMeasured);
            Assert.Equal("201", gps.FieldPoint.Identifier);
        }

        [Fact]
        public void StartImport_AbortsAfterFiveMessages()
        {
            // Thirteen lines: the station and six measurements, points 300 to 305, each lacking
            // word 21 and so each raising one message.
            List<string> lines = new List<string> { Station };
            for (int i = 0; i < 6; i++)
            {
                lines.Add(Measure("30" + i, "31...0+00012345 "));
                lines.Add(DetailBlock);
            }

            string message;
            LeicaGSIPlugIn plugIn = new LeicaGSIPlugIn(connection);
            // The sixth message turns the warnings into an ImportException.
            Assert.Throws<ImportException>(() => Import(plugIn, SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message, lines.ToArray()));

            // Five messages are warnings; the count starts again with each import on the same plug-in.
            lines.RemoveRange(11, 2);
            // Removing the last pair at index 11 leaves five measurements and five warnings, so
            // the import returns false instead of throwing.
            Assert.False(Import(plugIn, SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message, lines.ToArray()));
            Assert.False(Import(plugIn, SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message, lines.ToArray()));
            // The fifth measurement, point 304, is the tenth line when counting from 1.
            Assert.Contains("The horizontal angle word 21 is missing in line 10.", message);
            // Neither of the two imports stored any of the measurements it warned about.
            Assert.Empty(SurveyDataObject.Select<SurveyMeasure>(connection, null));
        }

        [Fact]
        public void StartImport_ImportsUnsupportedBlockCodesAsDetailPointsWithAWarning()
        {
            string message;
            // The import runs to its end but returns false because of the warning.
            Assert.False(Import(SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message, Station,
                Measure("101", "21...2+12345678 "), DetailBlock.Replace("43....+00000020", "43....+00000024")));

            Assert.Contains("Block code 24 of word 43 is not supported", message);
            // Despite the warning the point is stored, and it is stored as a detail point.
            Assert.Equal(PointType.Detail, (PointType)(long)new SurveyFieldPoint(connection, Assert.Single(SurveyDataObject.Select<SurveyMeasure>(connection, null)).FieldPointFID).Type);
        }

        [Fact]
        public void StartImport_RejectsAStationForACoordinateInstrumentAndLinesOfNoKind()
        {
            string message;
            // A station line aborts the import when the instrument records coordinates.
            Assert.Throws<ImportException>(() => Import(SurveyInstrumentType.GPSMobileDevice, MeasuringUnit.Gon, out message, Station, Measure("101", "81...0+00012345 82...0+00067890 ")));
            // A line that is no GSI block at all also aborts the import.
            Assert.Throws<ImportException>(() => Import(SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message, Station, "hello"));
            // Neither aborted import left a session behind.
            Assert.Empty(SurveyDataObject.Select<SurveySession>(connection, null));

            // A measurement without its own code block and without a point number is refused with its line.
            Assert.Contains("unsupported data value in line 4", Assert.Throws<ImportException>(() => Import(SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message,
                Station, Measure("101", "21...2+12345678 "), DetailBlock, Measure("0", "21...2+20000000 "))).Message);
        }

        [Fact]
        public void Parse_ReadsProjectWeatherForTheStation()
        {
            string message;
            // Word 46 with -00000005 gives the temperature -5.0, and word 47 with 00101325 gives
            // the pressure 101.325.
            Assert.True(Import(SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message,
                "410001+00000001 42....+00000001 43....+00000002 44....+00000012 45....+00000003 46....-00000005 47....+00101325 ", Station), message);

            SurveySession session = Assert.Single(SurveyDataObject.Select<SurveySession>(connection, null));
            Assert.Equal(-5.0, session.Temperature);
            Assert.Equal(101.325, session.Pressure, 9);
        }

        [Fact]
        public void ConvertMeasureValue_DecodesUnitCodes()
        {
            string message;
            // In a degree import, word 22 in unit 3 gives 90.0, and word 21 in unit 4 gives 120°
            // 30′ 15.0″, its last three digits 150 read as tenths of a second.
            Assert.True(Import(SurveyInstrumentType.Tachymeter, MeasuringUnit.Degree, out message, Station,
                Measure("101", "21...4+12030150 22...3+09000000 "), DetailBlock), message);
            // In a gon import, word 31 in unit 6 gives 12.3456, four decimals, and word 21 in unit
            // 5 is converted to 80.0.
            Assert.True(Import(SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message, Station,
                Measure("102", "21...5+12800000 31...6+00123456 "), DetailBlock), message);

            List<SurveyMeasure> measures = SurveyDataObject.Select<SurveyMeasure>(connection, null);
            // The values are sorted because the order of the elements is not asserted.
            List<double> dms = Elements(measures[0]).Select(e => e.ObservationMeas).OrderBy(v => v).ToList();
            Assert.Equal(90.0, dms[0]);
            Assert.Equal(120 + 30 / 60.0 + 150 / 36000.0, dms[1], 9);
            Assert.Equal(new[] { 12.3456, 80.0 }, Elements(measures[1]).Select(e => e.ObservationMeas).OrderBy(v => v));
        }

        [Fact]
        public void CheckUnitCode_RejectsWordsInAnotherUnitThanTheImport()
        {
            string message;
            // With the mil import unit, an angle word in unit 4 is refused, although a degree
            // import accepts it.
            Assert.Throws<ImportException>(() => Import(SurveyInstrumentType.Tachymeter, MeasuringUnit.angleUnitMil6400, out message, Station,
                Measure("101", "21...4+12030150 "), DetailBlock));
            // A distance word in unit 1 is refused in a gon import, while units 0 and 6 are
            // accepted elsewhere.
            Assert.Throws<ImportException>(() => Import(SurveyInstrumentType.Tachymeter, MeasuringUnit.Gon, out message, Station,
                Measure("101", "21...2+12030150 31...1+00012345 "), DetailBlock));
            // Neither rejected import stored a measurement.
            Assert.Empty(SurveyDataObject.Select<SurveyMeasure>(connection, null));
        }
    }
}
