/*
 * Drives the MapToAcad UI assembly, reaching its types by name through reflection. The constructor
 * makes a temp folder, hands the assembly to the host and makes sure a drawing is active. Run
 * feeds command-line answers to the host and captures what it writes. The static helpers read and
 * set the exporter data object's properties, call its verify methods and read resource texts. The
 * data object keeps its options in static fields, so after a command a test inspects a fresh data
 * object to see what the command chose. Dispose deletes the folder with its contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;
using Xunit;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Host = CadHost.Host;

namespace Tests.MapToAcad
{
    /// <summary>
    /// The export commands as the host runs them, up to the native export of the host's ARX modules (absent here, so the
    /// call ends in DllNotFoundException), and the rules of the export options. The wizard (WPF) does not load under Mono.
    /// </summary>
    public class MapToAcadTests : IDisposable
    {
        /// <summary>
        /// Finds members of any visibility, static or instance.
        /// </summary>
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Loaded once, when the class is first used, and shared by all tests.
        /// </summary>
        private static readonly Assembly Part = Assembly.Load("Autodesk.Map.IM.MapToAcad.UI");
        private static readonly Type DataObjectType = Part.GetType("Autodesk.Map.IM.MapToAcad.UI.Wizard.TBExporterDataObject");
        private static readonly Type SaveFormat = Part.GetType("Autodesk.Map.IM.MapToAcad.UI.SaveFormat");
        /// <summary>
        /// A new name per test class instance; xUnit creates one instance per test, so tests do not
        /// share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "m2a049-" + Guid.NewGuid().ToString("N"));

        public MapToAcadTests()
        {
            Directory.CreateDirectory(folder);
            Host.Load(Part);
            if (CoreApplication.DocumentManager.MdiActiveDocument == null)
                CoreApplication.DocumentManager.Add(null);
        }

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Points Host.Out at a string writer while the input runs, restores the console afterwards
        /// and returns everything written. Each line of input answers one prompt; an empty input
        /// runs only what is already queued on the drawing, as the wizard replay test uses.
        /// </summary>
        private static string Run(string input)
        {
            var output = new StringWriter();
            Host.Out = output;
            Host.Run(new StringReader(input));
            Host.Out = Console.Out;
            return output.ToString();
        }

        /// <summary>
        /// Reads a static resource string by property name, so the assertions follow the assembly's
        /// own texts.
        /// </summary>
        private static string Text(string key) => (string)Part.GetType("Autodesk.Map.IM.MapToAcad.UI.Properties.Resources").GetProperty(key, All).GetValue(null);

        /// <summary>A data object; its options (all but the save path) live in static fields, so it shows what the last command chose.</summary>
        private static object DataObject() => Activator.CreateInstance(DataObjectType, true);

        private static object Get(object data, string property) => DataObjectType.GetProperty(property).GetValue(data);

        private static void Set(object data, string property, object value) => DataObjectType.GetProperty(property).SetValue(data, value);

        /// <summary>
        /// Parses a SaveFormat member name, e.g. "k2010_dxf".
        /// </summary>
        private static object Format(string name) => Enum.Parse(SaveFormat, name);

        /// <summary>
        /// Returns Easting, Northing, Width and Height in that order, matching the expected arrays.
        /// </summary>
        private static double[] Extent(object data)
        {
            object envelope = Get(data, "ExportedEnvelope");
            Func<string, double> value = name => (double)envelope.GetType().GetProperty(name).GetValue(envelope);
            return new[] { value("Easting"), value("Northing"), value("Width"), value("Height") };
        }

        /// <summary>
        /// Calls a verify method by name with fresh lists and returns the first list, the errors.
        /// VerifySaveFilePath takes a second list for warnings; the other verify methods take only
        /// one.
        /// </summary>
        private static IList<string> Errors(object data, string verify)
        {
            bool withWarnings = verify == "VerifySaveFilePath";
            object[] args = withWarnings ? new object[] { new List<string>(), new List<string>() } : new object[] { new List<string>() };
            DataObjectType.GetMethod(verify, All).Invoke(data, args);
            return (IList<string>)args[0];
        }

        /// <summary>
        /// Makes the same call as Errors for VerifySaveFilePath but returns the second list, the
        /// warnings.
        /// </summary>
        private static IList<string> Warnings(object data)
        {
            object[] args = { new List<string>(), new List<string>() };
            DataObjectType.GetMethod("VerifySaveFilePath", All).Invoke(data, args);
            return (IList<string>)args[1];
        }

        /// <summary>
        /// Invokes a static StringUtility method and returns its string; exceptions arrive wrapped
        /// in TargetInvocationException.
        /// </summary>
        private static string Utility(string method, params object[] args) =>
            (string)Part.GetType("Autodesk.Map.IM.MapToAcad.UI.StringUtility").GetMethod(method, All).Invoke(null, args);

        [Fact]
        public void CommandLineExportReadsEachOptionAndExportsTheExtentToTheNativeModule()
        {
            // The answers in order are Editable and Dxf2010, then the save path "plan" without
            // extension. Two Yes answers surround an empty template answer. Next come scale 0,
            // which is refused, and scale 500, then northing 800, easting 300, width 200 and
            // height 100.
            string output = Run("-MAPTOACAD\nEditable\nDxf2010\n" + Path.Combine(folder, "plan") + "\nYes\n\nYes\n0\n500\n800\n300\n200\n100\n");

            Assert.Contains("Specify drawing template", output);
            // A scale below one millionth is refused and asked again.
            Assert.Contains(Text("MapScaleInvalid"), output);
            Assert.Contains("Specify map extent height: 100", output);
            // The command reaches the native module, and its failure shows up in the captured
            // output.
            Assert.Contains("DllNotFoundException: MapToAcad.arx", output);
            // A fresh data object reads the options the command left in the static fields.
            object data = DataObject();
            Assert.True((bool)Get(data, "ExportMethodEditable"));
            Assert.Equal(Format("k2010_dxf"), Get(data, "SaveFormat"));
            Assert.True((bool)Get(data, "CreateXData"));
            // The empty answer at the template prompt leaves no template.
            Assert.Null(Get(data, "DwtFilePath"));
            Assert.True((bool)Get(data, "ExportWithSelection"));
            Assert.Equal(500.0, Get(data, "MapScale"));
            // Northing 800, easting 300, width 200, height 100: the box from (100, 700) to (300, 800).
            Assert.Equal(new[] { 300.0, 800, 200, 100 }, Extent(data));
        }

        [Fact]
        public void VisualExportAsksOnlyForTheFileAndUsesTheDisplayModule()
        {
            // "_visual" selects the method by its global name; after that, only the file is asked
            // for.
            string output = Run("-MAPTOACAD\n_visual\n" + Path.Combine(folder, "plan.dwg") + "\n");

            Assert.DoesNotContain(Text("SaveFormatOptionPrompt"), output);
            Assert.DoesNotContain(Text("XDataOptionPrompt"), output);
            Assert.Contains("DllNotFoundException: AcMapDisplayManagement.arx", output);
            Assert.False((bool)Get(DataObject(), "ExportMethodEditable"));
        }

        [Fact]
        public void WizardReplayThroughTheCommandLineRunsTheExport()
        {
            // What the wizard's last page sends (WizardLauncher.CreateCommandString) for an editable DWG 2013 export
            // with a template, attributes and the extent: global names after '_', quoted paths, a space between answers.
            string template = Path.Combine(folder, "my template.dwt");
            // An empty file is enough for the template path to pass the existence check.
            File.WriteAllText(template, "");
            string drawing = Path.Combine(folder, "my plan.dwg");
            // The string is queued on the active drawing, and the empty Run below executes it. The
            // answers follow the command-line order: scale 1000, then northing 50, easting 40,
            // width 30 and height 20.
            CoreApplication.DocumentManager.MdiActiveDocument.SendStringToExecute(
                "_-MapToACAD _Editable _Dwg2013 \"" + drawing + "\" _Yes \"" + template + "\" _Yes 1000 50 40 30 20\n", false, true, true);

            string output = Run(string.Empty);

            Assert.Contains("DllNotFoundException: MapToAcad.arx", output);
            // Options given by their global names with "_" must be accepted as keywords.
            Assert.DoesNotContain("Invalid option keyword", output);
            object data = DataObject();
            Assert.Equal(Format("k2013_dwg"), Get(data, "SaveFormat"));
            // The quotes carry the paths with spaces through whole.
            Assert.Equal(template, ((FileInfo)Get(data, "DwtFilePath")).FullName);
            Assert.Equal(1000.0, Get(data, "MapScale"));
            Assert.Equal(new[] { 40.0, 50, 30, 20 }, Extent(data));
        }

        [Fact]
        public void SaveFileRulesRefuseMissingNameOrFolderAndWarnBeforeOverwriting()
        {
            object data = DataObject();
            Set(data, "SaveFilePath", null);
            Assert.Equal(new[] { Text("NoDwgFileSelected") }, Errors(data, "VerifySaveFilePath"));

            // The folder "missing" is never created, so the folder check fails.
            Set(data, "SaveFilePath", new FileInfo(Path.Combine(folder, "missing", "plan.dwg")));
            Assert.Equal(new[] { Text("FileFolderDoesNotExist") }, Errors(data, "VerifySaveFilePath"));

            string existing = Path.Combine(folder, "plan.dwg");
            File.WriteAllText(existing, "");
            Set(data, "SaveFilePath", new FileInfo(existing));
            // An existing file is no error, only an overwrite warning.
            Assert.Empty(Errors(data, "VerifySaveFilePath"));
            Assert.Equal(new[] { Text("SelectedFileExistsAlreadyAndWillBeOverwritten") }, Warnings(data));

            // A name without extension takes the extension of the chosen format; one with an extension keeps it.
            Set(data, "SaveFormat", Format("k2004_dxf"));
            Set(data, "SaveFilePath", new FileInfo(Path.Combine(folder, "plan")));
            // k2004_dxf supplies ".dxf", which is appended to "plan".
            Assert.Equal(Path.Combine(folder, "plan.dxf"), ((FileInfo)Get(data, "SaveFilePath")).FullName);
            Set(data, "SaveFilePath", new FileInfo(Path.Combine(folder, "plan.txt")));
            Assert.Equal(".txt", ((FileInfo)Get(data, "SaveFilePath")).Extension);
        }

        [Fact]
        public void TemplateRulesAndTheRememberedTemplate()
        {
            object data = DataObject();
            // Clearing the template also writes an empty DWTFilePath value under the user's
            // product key.
            Set(data, "DwtFilePath", null);
            Assert.Empty(Errors(data, "VerifyDwtFilePath"));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(HostApplicationServices.Current.UserRegistryProductRootKey + "\\TBExporterDataObject"))
                Assert.Equal(string.Empty, key.GetValue("DWTFilePath"));

            // ".dwg" is refused as a template extension.
            Set(data, "DwtFilePath", new FileInfo(Path.Combine(folder, "style.dwg")));
            Assert.Equal(new[] { Text("ErrorInvalidFileExtension") }, Errors(data, "VerifyDwtFilePath"));

            // A template name without extension becomes a .dwt, which must exist.
            Set(data, "DwtFilePath", new FileInfo(Path.Combine(folder, "style")));
            Assert.Equal(new[] { Text("DwtFileDoesNotExist") }, Errors(data, "VerifyDwtFilePath"));
            string template = Path.Combine(folder, "style.dwt");
            File.WriteAllText(template, "");
            Set(data, "DwtFilePath", new FileInfo(template));
            Assert.Empty(Errors(data, "VerifyDwtFilePath"));

            // The path is kept under the user's key and read back by the next data object.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(HostApplicationServices.Current.UserRegistryProductRootKey + "\\TBExporterDataObject"))
                Assert.Equal(template, key.GetValue("DWTFilePath"));
            // Clearing the static field makes the next data object read the path back from the
            // registry.
            DataObjectType.GetField("dwtFilePath", All).SetValue(null, null);
            Assert.Equal(template, ((FileInfo)Get(DataObject(), "DwtFilePath")).FullName);
            // Clearing the template resets the shared static field and, as shown above, the
            // registry value.
            Set(data, "DwtFilePath", null);
        }

        [Fact]
        public void ScaleAndFormatRules()
        {
            object data = DataObject();
            // 0.0000001 is below one millionth and yields one error; 0.000001 itself passes.
            Set(data, "MapScale", 0.0000001);
            Assert.Single(Errors(data, "VerifyMapScale"));
            Set(data, "MapScale", 0.000001);
            Assert.Empty(Errors(data, "VerifyMapScale"));

            // GetFileExtension is static, so it is invoked with no instance.
            Func<string, string> extension = format => (string)DataObjectType.GetMethod("GetFileExtension", All).Invoke(null, new[] { Format(format) });
            Assert.Equal(".dxf", extension("k2000_dxf"));
            Assert.Equal(".dwg", extension("k2007_dwg"));
            // The template format still maps to ".dwg".
            Assert.Equal(".dwg", extension("k2013_Template"));

            // A format without a file filter entry is read back as DWG 2013, as is the visual method's format.
            Set(data, "SaveFormat", Format("kR14_dwg"));
            Assert.Equal(Format("k2013_dwg"), Get(data, "SaveFormat"));
            Set(data, "SaveFormat", Format("k2007_dxf"));
            Assert.Equal(Text("FileBrowseFilterDxf2007"), Get(data, "SaveFormatDescription"));
            // Switching to the visual method changes both descriptions. The method is set back
            // afterwards because it lives in a static field.
            Set(data, "ExportMethodEditable", false);
            Assert.Equal(Text("FileBrowseFilterDwg2013"), Get(data, "SaveFormatDescription"));
            Assert.Equal(Text("CreateXDataDisabled"), Get(data, "CreateXDataDescription"));
            Set(data, "ExportMethodEditable", true);

            // Bounds (10, 20) to (50, 80): the northeast corner and the size.
            object envelope = Activator.CreateInstance(DataObjectType.GetNestedType("Envelope", All), 10.0, 20.0, 50.0, 80.0);
            // The constructor takes minimum x, minimum y, maximum x and maximum y. Easting 50 and
            // northing 80 are the maxima, width is 50 - 10 = 40 and height is 80 - 20 = 60.
            Set(data, "ExportedEnvelope", envelope);
            Assert.Equal(new[] { 50.0, 80, 40, 60 }, Extent(data));
        }

        [Fact]
        public void TextHelpersWrapAtTheLengthAndShortenToIt()
        {
            string nl = Environment.NewLine;
            // Length 4 with minimum 1 breaks "abcdefghij" after every four characters, leaving the
            // two-character tail "ij" on a line of its own.
            Assert.Equal("abcd" + nl + "efgh" + nl + "ij", Utility("WrapString", "abcdefghij", 4, 1));
            // A tail no longer than the minimum stays on the line before.
            Assert.Equal("abcd" + nl + "efghij", Utility("WrapString", "abcdefghij", 4, 2));

            // Length 10 keeps three characters from each end around "...", nine characters in all.
            Assert.Equal("abc...xyz", Utility("ShortenString", "abcdefghijklmnopqrstuvwxyz", 10));
            // A string within the length comes back unchanged.
            Assert.Equal("short", Utility("ShortenString", "short", 10));
            // A length of 5 throws ArgumentOutOfRangeException inside the call, and reflection
            // wraps it.
            var error = Assert.Throws<TargetInvocationException>(() => Utility("ShortenString", "abcdefgh", 5));
            Assert.IsType<ArgumentOutOfRangeException>(error.InnerException);
        }
    }
}
