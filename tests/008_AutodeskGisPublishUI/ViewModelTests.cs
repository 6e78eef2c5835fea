/*
 * Tests that the publish dialog's view models stay in step with a publish configuration in both
 * directions. Changes made straight to the configuration's drawing and schema collections appear
 * in the view-model tree, and setters on the view models write back to the configuration. The
 * Dialog helper builds a configuration holding one drawing, Plan, and returns its first feature
 * class view model, from which tests climb through ParentSchema and ParentDWG. The tests cover how
 * showing and hiding spreads between a class, its properties and its schema, how a filter locks
 * the properties it names, how refusals reach the dialog as error messages, and when the
 * coordinate system override is offered.
 */
using System;
using System.Linq;
using Autodesk.Gis.Publish;
using Autodesk.Gis.Publish.UI.ViewModel;
using Tests.Publish;
using Xunit;

namespace Tests.PublishUI
{
    public class ViewModelTests
    {
        /// <summary>The view model of a configuration of one drawing, and that drawing's class view model.</summary>
        private static PublishConfigurationViewModel Dialog(out FeatureClassConfigurationViewModel parcels)
        {
            var viewModel = new PublishConfigurationViewModel(Drawings.Configuration(Drawings.Site(), "Library://A/", Drawings.Create("Plan")));
            // Takes the first class of the first schema of the only drawing. The tests below rely
            // on its properties being, in order, an identity property, Owner and Area.
            parcels = viewModel.DWGConfigurationCollection[0].SchemaConfigurationCollection[0].FeatureClassConfigurationCollection[0];
            return viewModel;
        }

        [Fact]
        public void TheDialogsViewModelFollowsTheDrawingsOfItsConfiguration()
        {
            PublishConfigurationViewModel viewModel = Dialog(out _);
            PublishConfiguration configuration = viewModel.Configuration;
            var added = new DWGPublishConfiguration(Drawings.Create("Added"));
            // The insert goes to the configuration, not the view model, and the view model's list
            // must follow in the same order: Added, then Plan.
            configuration.DWGConfigurationCollection.Insert(0, added);
            Assert.Equal(new[] { "Added.dwg", "Plan.dwg" }, viewModel.DWGConfigurationCollection.Select(d => System.IO.Path.GetFileName(d.FileName)));

            // Removing index 1 drops Plan, and the remaining wrapper must hold the very instance
            // that was inserted.
            configuration.DWGConfigurationCollection.RemoveAt(1);
            Assert.Same(added, viewModel.DWGConfigurationCollection.Single().Configuration);

            // ApplyFrom swaps in the loaded configuration's drawings, so the wrapped list is
            // rebuilt to the single Loaded entry.
            configuration.ApplyFrom(Drawings.Configuration(null, null, Drawings.Create("Loaded")));
            Assert.Equal("Loaded.dwg", System.IO.Path.GetFileName(viewModel.DWGConfigurationCollection.Single().FileName));
            // The destination is not cached in the view model; the setter writes through to the
            // configuration.
            viewModel.DestinationFolder = "Library://B/";
            Assert.Equal("Library://B/", configuration.DestinationFolder);
        }

        [Fact]
        public void ShowingAPropertyShowsItsClassAndSchemaAndHidingTheClassHidesItsPropertiesAndSchema()
        {
            Dialog(out FeatureClassConfigurationViewModel parcels);
            SchemaConfigurationViewModel schema = parcels.ParentSchema;
            DWGConfigurationViewModel dwg = schema.ParentDWG;
            // IsBranchSelected is three-state: true when everything below is shown, false when
            // nothing is, and null when the children are mixed.
            Assert.Equal(true, dwg.IsBranchSelected);

            parcels.IsShown = false;
            // Hiding the class hides every property except the first, the identity, which stays
            // shown: {true, false, false}.
            Assert.Equal(new[] { true, false, false }, parcels.PropertyConfigurationCollection.Select(p => p.IsShown));
            Assert.False(schema.Configuration.IsShown);
            Assert.Equal(false, schema.IsBranchSelected);
            Assert.Equal(false, dwg.IsBranchSelected);
            Assert.False(parcels.IsNameEditable);
            // A hidden class's name is read-only, and the setter throws rather than ignoring the
            // value.
            Assert.Throws<InvalidOperationException>(() => parcels.Name = "Lots");

            parcels.PropertyConfigurationCollection[2].IsShown = true;
            Assert.True(parcels.Configuration.IsShown);
            Assert.True(schema.Configuration.IsShown);
            // Showing Area again leaves the shown flags at {true, false, true}, which is mixed, so
            // the class's branch state is null.
            Assert.Null(parcels.IsBranchSelected);
        }

        [Fact]
        public void SchemasClearedFromOrAddedToTheDrawingAreFollowedByItsViewModel()
        {
            Dialog(out FeatureClassConfigurationViewModel parcels);
            DWGConfigurationViewModel dwg = parcels.ParentSchema.ParentDWG;
            dwg.Configuration.SchemaConfigurationCollection.Clear();
            // With no schemas left, the drawing's branch is neither selected nor unselected.
            Assert.Null(dwg.IsBranchSelected);

            dwg.Configuration.SchemaConfigurationCollection.Add(new SchemaPublishConfiguration("Added"));
            // A schema added to the model gets a new wrapper whose ParentDWG points back to the
            // existing drawing view model.
            Assert.Same(dwg, dwg.SchemaConfigurationCollection.Single().ParentDWG);
        }

        [Fact]
        public void TheFilterLocksThePropertiesItNamesAndAnUnknownNameClearsIt()
        {
            Dialog(out FeatureClassConfigurationViewModel parcels);
            PropertyConfigurationViewModel owner = parcels.PropertyConfigurationCollection[1], area = parcels.PropertyConfigurationCollection[2];
            area.IsShown = false;

            // A filter that names Area forces Area to be shown even though it was hidden, and
            // disables its checkbox so it cannot be hidden again.
            parcels.Filter = "Area > 5";
            Assert.True(area.IsShown);
            Assert.False(area.IsEnabled);
            Assert.Equal("Area > 5", parcels.Configuration.Filter);

            // Replacing the filter releases Area and locks Owner instead.
            parcels.Filter = "Owner = 'A'";
            Assert.True(area.IsEnabled);
            Assert.False(owner.IsEnabled);

            parcels.Filter = "Width > 2";
            // A filter that names an unknown property is not kept: the configuration's filter
            // becomes empty and the reason appears on the class view model.
            Assert.Equal(string.Empty, parcels.Configuration.Filter);
            Assert.Equal("Failed to set the filter: The filter names the property Width, which does not exist.", parcels.ErrorMessage);
        }

        [Fact]
        public void AStoredFilterLocksItsPropertyWhenTheDialogOpensAndStaysInTheConfiguration()
        {
            PublishConfiguration configuration = Drawings.Configuration(Drawings.Site(), "Library://A/", Drawings.Create("Plan"));
            // The filter is set before any view model exists, so the lock must be applied while
            // the view model is being built.
            configuration.DWGConfigurationCollection[0].SchemaConfigurationCollection[0].FeatureClassConfigurationCollection[0].Filter = "Area > 5";
            var viewModel = new PublishConfigurationViewModel(configuration);
            FeatureClassConfigurationViewModel parcels = viewModel.DWGConfigurationCollection[0].SchemaConfigurationCollection[0].FeatureClassConfigurationCollection[0];

            Assert.Equal("Area > 5", parcels.Configuration.Filter);
            Assert.False(parcels.PropertyConfigurationCollection[2].IsEnabled);
            Assert.Null(parcels.ErrorMessage);
        }

        [Fact]
        public void ARefusedRenameOfTheIdentityReachesTheDialogAsItsErrorMessage()
        {
            PublishConfigurationViewModel viewModel = Dialog(out FeatureClassConfigurationViewModel parcels);
            PropertyConfigurationViewModel id = parcels.PropertyConfigurationCollection[0];
            Assert.False(id.IsEnabled);
            // The identity property's checkbox is disabled, and renaming it through its view model
            // throws.
            Assert.Throws<InvalidOperationException>(() => id.Name = "Key");

            // The same rename made directly on the configuration does not throw here; the refusal
            // appears as the dialog's ErrorMessage.
            parcels.Configuration.PropertyConfigurationCollection[0].Name = "Key";
            Assert.Equal("An identity property cannot be renamed.", viewModel.ErrorMessage);
        }

        [Fact]
        public void TheCoordinateSystemOverrideIsOfferedOnlyForDrawingsWithoutFeatureData()
        {
            Dialog(out FeatureClassConfigurationViewModel parcels);
            DWGConfigurationViewModel dwg = parcels.ParentSchema.ParentDWG;
            dwg.SetOverrideCS("LL84", "GEOGCS[\"LL84\"]");
            Assert.Equal("LL84", dwg.OverrideCSName);
            // Clearing the override with nulls makes the name fall back to the fixed text "Unknown
            // coordinate system".
            dwg.SetOverrideCS(null, null);
            Assert.Equal("Unknown coordinate system", dwg.OverrideCSName);

            // Once the drawing holds feature data, the override is disabled and the tooltip
            // explains why.
            dwg.Configuration.IsFDOContained = true;
            Assert.False(dwg.IsOverrideCSEnabled);
            Assert.Equal("A coordinate system cannot be assigned to a file holding feature data", dwg.OverrideCSTooltip);
        }
    }
}
