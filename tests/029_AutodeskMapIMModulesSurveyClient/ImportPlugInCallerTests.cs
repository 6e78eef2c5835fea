/*
 * Exercises ImportPlugInCaller, which finds the import plug-in types, creates one for a connection
 * and runs an import of one file into a calculation project. The helper methods create and save
 * the project, operator and tachymeter that each import needs. FileFormatPlugInTests.TempFile
 * joins the constant lines into a temporary file. The tests check a successful import's session,
 * measure and file record, the failure message when the plug-in cannot read a line, and that an
 * instrument with no distance unit throws before any session is stored.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.PlugInCaller;
using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Tests.SurveyImportAPI;
using Xunit;

namespace Tests.SurveyClient
{
    /// <summary>The import page's work (ImportMeasurements: formats listed, then one file imported into the chosen project).</summary>
    public class ImportPlugInCallerTests
    {
        /// <summary>
        /// Raw lines in the format read by LeicaGSIPlugIn, combined per test into a temporary file;
        /// the tests depend on their exact characters, so editing them changes what the imports
        /// produce.
        /// </summary>
        private const string Project = "410001+00000001 42....+00000001 43....+00000001 44....+00150623 45....+00001430 46....+00000OPA 47....+0000TS30 ";
        private const string Station = "410002+00000002 42....+00000001 43....+00000003 44....+00000100 45....+00001500 46....+00000010 ";

        private const string DetailBlock = "410004+00000004 42....+00000002 43....+00000020 44....+00000020 45....+00001600 ";

        private readonly TBConnection connection = new TBConnection(new Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite { FileName = ":memory:" });

        /// <summary>
        /// Each helper saves its object at once so it has an FID that the import can refer to.
        /// </summary>
        private SurveyCalculationProject NewProject()
        {
            SurveyCalculationProject project = SurveyCalculationProject.Create(connection);
            project.Name = "Day 1";
            project.Save();
            return project;
        }

        private SurveyOperator NewOperator()
        {
            SurveyOperator surveyOperator = SurveyOperator.Create(connection);
            surveyOperator.Name = "Ann";
            surveyOperator.Save();
            return surveyOperator;
        }

        /// <summary>
        /// The tachymeter gets both a distance and an angle unit; the last test clears the distance
        /// unit so the import refuses it.
        /// </summary>
        private SurveyInstrument NewTachymeter()
        {
            SurveyInstrument instrument = SurveyInstrument.Create(connection, SurveyInstrumentType.Tachymeter);
            instrument.Name = "TS30";
            instrument.DistanceUnit = MeasuringUnit.Meter;
            instrument.AngleUnit = MeasuringUnit.Gon;
            instrument.Save();
            return instrument;
        }

        [Fact]
        public void FindFormats_ListsTheImportPlugInsOfTheLoadedParts()
        {
            // The parts 018 and 040 are loaded (as the framework start loads the part assemblies).
            Type gsi = typeof(LeicaGSIPlugIn);
            Type ro = typeof(Autodesk.Map.IM.Modules.Survey.Import.RO.ROImportPlugIn);

            var formats = ImportPlugInCaller.FindFormats();

            Assert.Contains(gsi, formats);
            Assert.Contains(ro, formats);
            // The shared base type FileFormatPlugIn is not among the formats, only the plug-in
            // types themselves.
            Assert.DoesNotContain(typeof(FileFormatPlugIn), formats);
            // The page shows each format by its plug-in's name.
            using (FileFormatPlugIn plugIn = ImportPlugInCaller.Create(gsi, connection))
                Assert.False(string.IsNullOrEmpty(plugIn.FormatName));
        }

        [Fact]
        public void Import_StoresTheFileInTheChosenProjectWithOperatorAndInstrument()
        {
            SurveyCalculationProject project = NewProject();
            SurveyOperator surveyOperator = NewOperator();
            SurveyInstrument instrument = NewTachymeter();
            FileInfo file = FileFormatPlugInTests.TempFile(Project, Station,
                "110003+00000101 21...2+12345678 22...2+09876543 31...0+00012345 ", DetailBlock);

            string message;
            bool done;
            // The plug-in is disposed right after Import, so everything asserted below is read
            // back from the database and not from the plug-in.
            using (FileFormatPlugIn plugIn = ImportPlugInCaller.Create(typeof(LeicaGSIPlugIn), connection))
                done = ImportPlugInCaller.Import(plugIn, file, project, surveyOperator, instrument, new StatusDisplay(), out message);

            // The message is passed to Assert.True so that a failed import shows its reason in the
            // test output.
            Assert.True(done, message);
            SurveySession session = Assert.Single(project.Sessions.Cast<SurveySession>());
            Assert.Equal(project.FID, session.ProjectFID);
            Assert.Equal(instrument.FID, session.InstrumentFID);
            // The session and the measure hold only field point FIDs, so each point is loaded by
            // FID to compare identifiers.
            Assert.Equal("100", new SurveyFieldPoint(connection, session.FieldPointFID).Identifier);
            SurveyMeasure measure = Assert.Single(SurveyDataObject.Select<SurveyMeasure>(connection, m => m.SessionFID == session.FID));
            Assert.Equal("101", new SurveyFieldPoint(connection, measure.FieldPointFID).Identifier);
            Assert.Equal(surveyOperator.FID, session.OperatorFID);
            // The file is recorded with its name and its date as the field date.
            SurveyFile stored = Assert.Single(SurveyDataObject.Select<SurveyFile>(connection, null));
            Assert.Equal(file.Name, stored.FileName);
            // Comparing with LastWriteTime rules out the import time being stored as the field
            // date.
            Assert.Equal(file.LastWriteTime, stored.FieldDate);
        }

        [Fact]
        public void Import_ReportsTheWarningsOfALineThePlugInCannotRead()
        {
            SurveyCalculationProject project = NewProject();
            FileInfo file = FileFormatPlugInTests.TempFile(Station,
                "110003+00000101 21...2+12345678 ", "410004+00000004 42....+00000002 43....+00000024 44....+00000020 45....+00001600 ");

            string message;
            bool done;
            using (FileFormatPlugIn plugIn = ImportPlugInCaller.Create(typeof(LeicaGSIPlugIn), connection))
                done = ImportPlugInCaller.Import(plugIn, file, project, NewOperator(), NewTachymeter(), new StatusDisplay(), out message);

            // Here Import returns false instead of throwing, and its message carries the plug-in's
            // warning text.
            Assert.False(done);
            Assert.Contains("Block code 24 of word 43 is not supported", message);
        }

        [Fact]
        public void Import_RefusesAnInstrumentWithoutDistanceUnit()
        {
            SurveyInstrument instrument = NewTachymeter();
            instrument.DistanceUnit = 0;
            FileInfo file = FileFormatPlugInTests.TempFile(Station);

            string message;
            using (FileFormatPlugIn plugIn = ImportPlugInCaller.Create(typeof(LeicaGSIPlugIn), connection))
                Assert.Throws<ImportException>(() => ImportPlugInCaller.Import(plugIn, file, NewProject(), NewOperator(), instrument, new StatusDisplay(), out message));
            Assert.Empty(SurveyDataObject.Select<SurveySession>(connection, null));
        }
    }
}
