/*
 * Opens a new database-backed document with the undo recording plug-in's assembly and checks that
 * the plug-in is loaded and undo recording is on.
 */
using Autodesk.Map.IM.Data.Services;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.UndoRecordingPlugIn;
using Tests.IndustryModelDataEditor;
using Xunit;

namespace Tests.UndoRecording
{
    [Collection("Framework start")]
    public class UndoRecordingPlugInTests
    {
        [Fact]
        public void LoadingForAnSQLiteDocumentEnablesUndoRecording()
        {
            Document document = Workspace.Open(Workspace.CreateDatabase("T"), typeof(UndoRecordingPlugIn).Assembly);
            try
            {
                Assert.Contains(document.PlugIns, p => p is UndoRecordingPlugIn);
                Assert.True(ServiceRegistry.Active.UndoRecordingEnabled());
            }
            finally
            {
                // Disposing the application closes the document even when an assertion fails.
                document.Application.Dispose();
            }
        }
    }
}
