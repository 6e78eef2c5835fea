/*
 * Runs each test body inside the host through HostDomain.Run. The test opens a drawing with an
 * embedded database, takes the ICommandRegistry from the active document's application, registers
 * handlers on it and then types commands into the host. Handlers append to the static ran list,
 * which each host method clears first. One test checks that typed commands reach their handlers
 * with the host's arguments and become unknown in a new drawing. The other checks the registry and
 * adapter types, a keyword prompt, and a command reached by its mapped name.
 */
using System.Collections.Generic;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Loader;
using Autodesk.Map.IM.Services;
using Tests.Loader;
using Xunit;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.CommandBridge
{
    /// <summary>
    /// The command bridge (039) in the host: typed TB commands go to the command registry of the active drawing's
    /// application, which the bridge's plug-in put in place together with the host's command adapter.
    /// </summary>
    public class CommandBridgeTests
    {
        /// <summary>
        /// Static so the static PipeCount method and the lambdas share it; it is cleared at the
        /// start of each in-host method, so the asserts see only that run's calls.
        /// </summary>
        private static readonly List<string> ran = new List<string>();

        /// <summary>The registry of the application of a drawing with an embedded database, opened in the host.</summary>
        private static ICommandRegistry OpenEmbeddedDrawing()
        {
            LoaderTests.Start();
            // OPEN takes the drawing path from the next input line, as if typed, so both are
            // joined with newlines.
            LoaderTests.Run("OPEN\n" + LoaderTests.EmbeddedDrawing("Main street") + "\n");
            // The application is looked up for MdiActiveDocument, which after OPEN is the drawing
            // just opened, so the registry belongs to that drawing.
            return TopobaseLoader.DocumentManager.GetApplication(CoreApplication.DocumentManager.MdiActiveDocument)
                .Services.GetService<ICommandRegistry>();
        }

        /// <summary>
        /// Gives the TB name and the mapped name PIPECOUNT; the second test types PIPECOUNT and
        /// expects this method to run after AddCommandToMap.
        /// </summary>
        [TBCommand("TBPIPECOUNT", "PIPECOUNT", TBCommandFlags.None, "", MapCommandFlags.None, false)]
        private static void PipeCount(params object[] args) => ran.Add("TBPIPECOUNT");

        /// <summary>
        /// The fact only hands the private method's name to HostDomain.Run, which runs it in the
        /// host's domain.
        /// </summary>
        [Fact]
        public void TypedCommandsReachTheActiveDrawingsRegistryOrAreUnknownWithoutOne() => HostDomain.Run(typeof(CommandBridgeTests), nameof(TypedCommandsReachTheActiveDrawingsRegistryOrAreUnknownWithoutOneInHost));

        private static void TypedCommandsReachTheActiveDrawingsRegistryOrAreUnknownWithoutOneInHost()
        {
            ran.Clear();
            ICommandRegistry registry = OpenEmbeddedDrawing();
            // Records the argument count: "TBAPPOPTIONS 0" means the typed command passes no
            // arguments.
            registry.Register("TBAPPOPTIONS", null, args => ran.Add("TBAPPOPTIONS " + args.Length));
            // Joins the arguments: "TBPLOT True" means the host passes exactly one argument, true,
            // for TBPLOT.
            registry.Register("TBPLOT", null, args => ran.Add("TBPLOT " + string.Join(",", args)));
            // After NEW the active drawing has no registry holding these handlers, so the second
            // TBAPPOPTIONS adds nothing to ran and prints the unknown-command text.
            string output = LoaderTests.Run("TBAPPOPTIONS\nTBPLOT\nNEW\nTBAPPOPTIONS\n");
            Assert.Equal(new[] { "TBAPPOPTIONS 0", "TBPLOT True" }, ran);
            Assert.Contains("Unknown command \"TBAPPOPTIONS\".", output);
            // Closes both drawings, the opened one and the one made by NEW.
            LoaderTests.Run("CLOSE\nCLOSE\n");
        }

        [Fact]
        public void ThePlugInPutsTheHostRegistryAndAdapterInPlaceForPromptsAndMappedCommands() => HostDomain.Run(typeof(CommandBridgeTests), nameof(ThePlugInPutsTheHostRegistryAndAdapterInPlaceForPromptsAndMappedCommandsInHost));

        private static void ThePlugInPutsTheHostRegistryAndAdapterInPlaceForPromptsAndMappedCommandsInHost()
        {
            ran.Clear();
            ICommandRegistry registry = OpenEmbeddedDrawing();
            Assert.Equal("Autodesk.Map.IM.CommandRegistry.AutoCAD.CommandRegistry", registry.GetType().FullName);
            var adapter = ServiceRegistry.GlobalServices.GetService<ICommandAdapter>();
            Assert.Equal("Autodesk.Map.IM.CommandRegistry.AutoCAD.CommandAdapter", adapter.GetType().FullName);

            string answer = null;
            // Going by the asserts, the prompt shows the dictionary's values in upper case, and
            // the typed "dark-green" is matched back to the key "Dark_green", hyphen for
            // underscore and with case ignored.
            registry.Register("TBAPPOPTIONS", null, args => answer = adapter.GetCommandParameter("Colour",
                new Dictionary<string, string> { { "Dark_green", "Dunkelgruen" }, { "Red", "Rot" } }));
            string output = LoaderTests.Run("TBAPPOPTIONS\ndark-green\n");
            Assert.Contains("Colour [DUNKELGRUEN/ROT]", output);
            Assert.Equal("Dark_green", answer);

            // Held in one variable so the same delegate is both registered and added to the
            // command map.
            CommandExecute pipeCount = PipeCount;
            registry.Register("TBPIPECOUNT", null, pipeCount);
            adapter.AddCommandToMap(new List<CommandExecute> { pipeCount });
            LoaderTests.Run("PIPECOUNT\n");
            Assert.Equal(new[] { "TBPIPECOUNT" }, ran);
            // Only one drawing was opened here, so one CLOSE is enough.
            LoaderTests.Run("CLOSE\n");
        }
    }
}
