/*
 * Follows one plug-in command through the application's command registry. The command is executed
 * by name, built into an executable for its document, and refused for another document name. After
 * the document closes, executing it throws. The finally block disposes the application so the
 * framework state is released even when an assertion fails.
 */
using System.IO;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Forms;
using Xunit;

namespace Tests.IndustryModelDataEditor
{
    [Collection("Framework start")]
    public class CommandRegistryTests
    {
        [Fact]
        public void APlugInsCommandRunsForItsDocumentUntilTheDocumentCloses()
        {
            Document document = Workspace.Open(Workspace.CreateDatabase("T"), typeof(EchoPlugIn).Assembly);
            Application application = document.Application;
            try
            {
                var registry = application.Services.GetService<ICommandRegistry>();
                Assert.IsType<DefaultCommandRegistry>(registry);
                registry.Execute("echo", false, 1, "two");
                Assert.Equal(new object[] { 1, "two" }, EchoPlugIn.LastArgs);

                ICommandExecutable executable;
                // EchoPlugIn registers "ECHO", and the call above used "echo", so lookups here do
                // not depend on case.
                Assert.True(registry.CreateCommandExecutable("ECHO", document.Name, out executable));
                executable.AddParameter(3);
                executable.Execute(false);
                Assert.Equal(new object[] { 3 }, EchoPlugIn.LastArgs);
                Assert.False(registry.CreateCommandExecutable("ECHO", "other", out executable));

                application.Documents.Close(document.Name);
                // Once the document is closed the command is no longer available, and Execute
                // throws instead of running it.
                Assert.Throws<CommandRegistryException>(() => registry.Execute("ECHO"));
            }
            finally
            {
                application.Dispose();
            }
        }
    }
}
