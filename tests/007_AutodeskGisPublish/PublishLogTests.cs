/*
 * Checks PublishLog's counts and text by driving it through the Start, End, error and cancel calls
 * the publisher makes. It also checks FilterParseExtension.GetIdentifiers on a filter string. The
 * first two tests show the counting rule: an item fails if an error or a cancellation comes while
 * it is open, even when its End call passes true.
 */
using System;
using Autodesk.Gis.Publish;
using Autodesk.Gis.Publish.Model;
using System.Linq;
using Xunit;

namespace Tests.Publish
{
    public class PublishLogTests
    {
        [Fact]
        public void ItemsCountAsFailedWhenAnErrorCameWhileTheyWereOpen()
        {
            var log = new PublishLog();
            log.StartDWG("Plan.dwg");
            log.StartFeatureSource("Library://A/Plan.FeatureSource");
            log.EndFeatureSource("Library://A/Plan.FeatureSource", true);
            log.StartLayer("Library://A/Roads.LayerDefinition");
            log.AddError("No such class");
            log.EndLayer("Library://A/Roads.LayerDefinition", true);
            log.StartLayer("Library://A/Lots.LayerDefinition");
            log.AddWarning("Renamed");
            log.EndLayer("Library://A/Lots (1).LayerDefinition", true);
            log.EndDWG();

            // The values are feature sources published and failed, layers published and failed,
            // drawings published and failed. Roads got the error while it was open, so it fails
            // despite EndLayer true, and Plan.dwg fails with it; Lots only had a warning and
            // counts as published.
            Assert.Equal(new[] { 1, 0, 1, 1, 0, 1 }, new[] { log.FeatureSourcesPublished, log.FeatureSourcesFailed, log.LayersPublished, log.LayersFailed, log.DWGsPublished, log.DWGsFailed });
            // The body lines are joined with "\n" but the summary lines end in
            // Environment.NewLine, so the expected text mixes both. Lots was ended under a
            // different id than the one it started with, and the log reports that as a rename.
            Assert.Equal("Publishing drawing Plan.dwg\n\nPublishing feature source Library://A/Plan.FeatureSource\n\nPublishing layer Library://A/Roads.LayerDefinition\n - No such class"
                + "\n\nPublishing layer Library://A/Lots.LayerDefinition\n - The resource Library://A/Lots.LayerDefinition was published as Library://A/Lots (1).LayerDefinition.\n - Warning: Renamed"
                + "\n\nUnable to publish 1 drawing." + Environment.NewLine + "Unable to publish 1 layer." + Environment.NewLine + "1 error" + Environment.NewLine + "1 warning" + Environment.NewLine, log.Log);
        }

        [Fact]
        public void CancellingMovesEveryPublishedItemToTheFailedOnes()
        {
            var log = new PublishLog();
            log.StartDWG("Plan.dwg");
            log.StartMap("Library://A/Plan.MapDefinition");
            log.EndMap("Library://A/Plan.MapDefinition");
            log.AppendSuccessWebLayout("Library://A/Plan.WebLayout");
            log.StartLayer("Library://A/Lots.LayerDefinition");
            // Cancelling while Lots is open fails Lots and the drawing, moves the map that had
            // already ended to the failed count, and empties the web layout list.
            log.PublishCancelled(new InvalidOperationException("Lost"));

            Assert.Equal(new[] { 0, 1, 0, 1, 0, 1 }, new[] { log.MapsPublished, log.MapsFailed, log.LayersPublished, log.LayersFailed, log.DWGsPublished, log.DWGsFailed });
            Assert.Empty(log.WebLayoutList);
            Assert.Contains("Publish cancelled\n - Failed to publish: Lost", log.Log);
        }

        [Fact]
        public void FilterIdentifiersLeaveOutKeywordsLiteralsAndFunctions()
        {
            // AND, LIKE, OR and NULL are keywords, 2.5, 'A and B%' and 'x' are literals, and
            // Concat is a function. Only the dotted name, the double-quoted name (returned without
            // its quotes) and Concat's argument Kind remain.
            string[] names = FilterParseExtension.GetIdentifiers("Cadastre.Parcels.Area > 2.5 AND \"Owner Name\" LIKE 'A and B%' OR Concat(Kind, 'x') NULL")
                .Select(i => i.Text).ToArray();
            Assert.Equal(new[] { "Cadastre.Parcels.Area", "Owner Name", "Kind" }, names);
        }
    }
}
