/*
 * Tests the publish UI pieces on their own: the expression context built for a class filter, the
 * result dialog fed a PublishLog, and the progress form's range checks. The context type is looked
 * up by name in the UI assembly and created through Activator with the drawing file, the
 * configuration's mapping XML and the schema and class names. The expression editor then runs
 * against that context.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Gis.Publish;
using Autodesk.Gis.Publish.UI;
using Autodesk.Gis.Publish.UI.ViewModel;
using Autodesk.Gis.UI.ExpressionEditor;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Schema;
using Tests.Publish;
using Xunit;

namespace Tests.PublishUI
{
    public class DialogTests
    {
        [Fact]
        public void TheClassFilterIsEditedOnTheDrawingsClassUnderItsNewNames()
        {
            string file = Drawings.Create("Plan");
            var dwg = new DWGPublishConfiguration(file);
            dwg.LoadDefaultConfiguration();
            FeatureClassPublishConfiguration parcels = dwg.SchemaConfigurationCollection[0].FeatureClassConfigurationCollection[0];
            parcels.Name = "Lots";
            // The property indices follow the class order FeatId, Owner, Area, so Owner is renamed
            // Holder and Area is hidden. The context still lists Area, as the assertion below
            // shows, and uses the new names.
            parcels.PropertyConfigurationCollection[1].Name = "Holder";
            parcels.PropertyConfigurationCollection[2].IsShown = false;
            Type type = typeof(PublishConfigurationViewModel).Assembly.GetType("Autodesk.Gis.Publish.UI.EvaluatorContextDWGPublishImp");

            // The mapping XML taken from the configuration carries the renames made above, which
            // is why the context's class is Lots and its property Holder.
            using (var context = (EvaluatorContextBase)Activator.CreateInstance(type, file, dwg.GetMappingXML(false), "Cadastre", "Lots"))
            {
                ExtendedFdoClass lots = context.ExtendedFdoClasses.Single();
                Assert.Equal(new[] { "FeatId", "Holder", "Area" }, lots.ClassDefinition.Properties.Select(p => p.Name));
                Assert.Equal("FeatId", lots.ClassDefinition.IdentityProperties.Single().Name);
                // The extended capabilities have to offer LIKE so the editor can accept such
                // conditions on this class.
                Assert.Contains(ConditionType.ConditionType_Like, lots.ExtendedCapabilities.Single().ConditionTypes);

                context.ExpectedResultType = ExpectedResultType.Boolean;
                // The first expression leaves its string literal unclosed, so Accept must not end
                // the editor with OK; after the quote is closed, it does.
                var editor = new ExpressionEditorUI(context, "Holder = 'A");
                editor.Accept();
                Assert.NotEqual(DialogResult.OK, editor.DialogResult);
                editor.ExpressionValue = "Holder = 'A'";
                editor.Accept();
                Assert.Equal(DialogResult.OK, editor.DialogResult);
            }
        }

        [Fact]
        public void TheResultDialogSumsUpTheLogAndShowsItsLines()
        {
            var log = new PublishLog();
            log.StartDWG("Plan.dwg");
            log.StartLayer("Library://A/Lots.LayerDefinition");
            log.EndLayer("Library://A/Lots.LayerDefinition", true);
            log.StartLayer("Library://A/Roads.LayerDefinition");
            log.EndLayer("Library://A/Roads.LayerDefinition", true);
            log.EndDWG();
            using (var dialog = new ResultInfoDialog())
            {
                dialog.Log = log;
                Assert.Equal("Drawings published: 1", dialog.Controls["lbDWGPublishComplete"].Text);
                Assert.Equal("Layers published: 2", dialog.Controls["lbLDPublishComplete"].Text);
                // The text box shows the log split at "\n", one line per entry.
                Assert.Equal(log.Log.Split('\n'), ((TextBox)dialog.Controls["groupBox1"].Controls["textBoxLog"]).Lines);
                Assert.Throws<ArgumentNullException>(() => dialog.Log = null);
            }
        }

        [Fact]
        public void ProgressCountsEachPublishedFileAsAHundredthOfTheTotal()
        {
            using (var form = new ProgressIndicatorForm())
            {
                ProgressBar bar = form.Controls.OfType<ProgressBar>().Single();
                form.SetPublishProgress(1, 3, 50);
                Assert.Equal(50, bar.Value);
                Assert.Equal("Published 1 of 3 files", form.Controls.OfType<Label>().Single().Text);
                Assert.Equal("Publishing - 50%", form.Text);
                // StartPublish resets the bar to 0 for a new run.
                form.StartPublish(2);
                Assert.Equal(0, bar.Value);
                // A done count above the total and a percent above 100 are rejected as arguments,
                // while a total of zero surfaces as the division it runs into.
                Assert.Throws<ArgumentException>(() => form.SetPublishProgress(4, 3));
                Assert.Throws<ArgumentException>(() => form.SetPublishProgress(0, 3, 101));
                Assert.Throws<DivideByZeroException>(() => form.SetPublishProgress(0, 0));
            }
        }
    }
}
