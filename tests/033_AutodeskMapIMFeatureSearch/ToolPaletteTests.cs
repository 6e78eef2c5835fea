/*
 * These tests type the palette commands TBFeatureSearch and TBFeatureSearchClose into the CAD host
 * and inspect the single "Feature Search" window that results. That window's first control is a
 * tab control with one page per document of the active framework application, named after the
 * document. Each Run call captures the host output in a new writer. TBFeatureSearch first opens
 * the window and later toggles its visibility, while TBFeatureSearchClose disposes it. Each test
 * ends with a close so the next one starts without a window.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.FeatureSearch;
using CadHost;
using Xunit;
using Document = Autodesk.Map.IM.Forms.Document;
using FrameworkApplication = Autodesk.Map.IM.Forms.Application;

namespace Tests.FeatureSearch
{
    /// <summary>The palette commands typed into the CAD host, which has loaded the part as the host does.</summary>
    [Collection("Framework start")]
    public class ToolPaletteTests
    {
        /// <summary>
        /// The static constructor runs once for this class, so the commands are registered in the
        /// host a single time.
        /// </summary>
        static ToolPaletteTests()
        {
            Host.Load(typeof(ToolPalette).Assembly);
        }

        private static string Run(string lines)
        {
            var output = new StringWriter();
            Host.Out = output;
            Host.Run(new StringReader(lines));
            return output.ToString();
        }

        private static Form PaletteWindow
        {
            // SingleOrDefault gives null when no such window is open and throws if two are, so
            // every lookup also checks that there is at most one.
            get { return System.Windows.Forms.Application.OpenForms.Cast<Form>().SingleOrDefault(f => f.Text == "Feature Search"); }
        }

        private static string[] Pages
        {
            // These properties assume the window exists. Without one, PaletteWindow is null and
            // reading Controls throws.
            get { return ((TabControl)PaletteWindow.Controls[0]).TabPages.Cast<TabPage>().Select(p => p.Text).ToArray(); }
        }

        private static string FrontPage
        {
            get { return ((TabControl)PaletteWindow.Controls[0]).SelectedTab.Text; }
        }

        [Fact]
        public void TheCommandOpensOnePalettePerDocumentWithTheActiveOneInFrontThenToggles()
        {
            FrameworkApplication application = SearchDatabase.Start(2);
            try
            {
                // With two documents open, the first command opens the window with a page per
                // document, in document order, and brings the active document's page to the front.
                Run("TBFeatureSearch\n");
                Assert.Equal(application.Documents.Select(d => d.Name).ToArray(), Pages);
                Assert.Equal(application.Documents.Active.Name, FrontPage);
                Assert.True(PaletteWindow.Visible);

                // Later calls of the same command only hide and show the window again.
                Run("TBFeatureSearch\n");
                Assert.False(PaletteWindow.Visible);
                Run("TBFeatureSearch\n");
                Assert.True(PaletteWindow.Visible);
            }
            finally
            {
                // Closing in the finally block keeps a palette from one test out of the next one.
                Run("TBFeatureSearchClose\n");
                application.Dispose();
            }
        }

        [Fact]
        public void CloseRemovesThePalettesAndStopsFollowingTheApplication()
        {
            FrameworkApplication application = SearchDatabase.Start(1);
            try
            {
                Run("TBFeatureSearch\n");
                Form window = PaletteWindow;
                Run("TBFeatureSearchClose\n");
                // Close disposes the window itself, not just hides it.
                Assert.True(window.IsDisposed);
                Assert.Null(PaletteWindow);

                // A workspace handler left behind would rebuild palettes in the disposed set and throw here.
                SearchDatabase.Open(application);
                // After a close, opening another document must not bring the palette back, and a
                // second close must not fail.
                Assert.Null(PaletteWindow);
                Assert.DoesNotContain("Exception", Run("TBFeatureSearchClose\n"));
            }
            finally
            {
                application.Dispose();
            }
        }

        [Fact]
        public void ThePalettesFollowOpenedDocumentsAndTheActiveApplication()
        {
            FrameworkApplication first = SearchDatabase.Start(1);
            FrameworkApplication second = null;
            try
            {
                Run("TBFeatureSearch\n");
                // A newly opened document gets its own page and comes to the front.
                Document opened = SearchDatabase.Open(first);
                Assert.Equal(2, Pages.Length);
                Assert.Equal(opened.Name, FrontPage);

                // A newly started application replaces the pages with its own documents. Once it
                // is disposed, the pages stay empty rather than returning to the first
                // application.
                second = SearchDatabase.Start(1);
                Assert.Equal(new[] { second.Documents.Active.Name }, Pages);

                second.Dispose();
                Assert.Empty(Pages);
            }
            finally
            {
                Run("TBFeatureSearchClose\n");
                // The null-conditional call covers a failure that happens before the second
                // application is assigned.
                second?.Dispose();
                first.Dispose();
            }
        }
    }
}
