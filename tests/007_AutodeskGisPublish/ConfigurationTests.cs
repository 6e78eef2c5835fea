/*
 * Exercises saving a publish configuration to XML and loading it back, copying one configuration
 * into another, and the rules a property setting keeps on its name and visibility. Drawings
 * helpers create real drawing files and a configuration over them; Serialize writes the
 * configuration under a fresh Configuration element, LoadConfiguration reads it back and reports
 * drawings it cannot find, and IsEquivalent compares the result with the source.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Autodesk.Gis.Publish;
using Xunit;

namespace Tests.Publish
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Gives SerializeTo an empty root element of a new document and returns that element for
        /// LoadConfiguration.
        /// </summary>
        private static XmlElement Serialize(PublishConfiguration configuration)
        {
            var document = new XmlDocument();
            XmlElement element = document.CreateElement("Configuration");
            document.AppendChild(element);
            configuration.SerializeTo(element);
            return element;
        }

        [Fact]
        public void SavedConfigurationLoadsBackEquivalentAndMissingDrawingsAreReported()
        {
            // Gone is deleted after saving so that loading has a missing drawing to report.
            string kept = Drawings.Create("Kept"), gone = Drawings.Create("Gone");
            PublishConfiguration configuration = Drawings.Configuration(Drawings.Site(), null, kept, gone);
            configuration.IsMapDefinitionCombined = false;
            DWGPublishConfiguration dwg = configuration.DWGConfigurationCollection[0];
            dwg.CSOverride = new CSOverrideConfiguration { Name = "LL84", WKT = "GEOGCS[\"LL84\"]" };
            dwg.IsExternalReference = true;
            FeatureClassPublishConfiguration parcels = dwg.SchemaConfigurationCollection[0].FeatureClassConfigurationCollection[0];
            parcels.Name = "Lots";
            parcels.Filter = "Area > 5";
            // Hides the third property so that the saved visibility flags take part in the
            // equivalence check below.
            parcels.PropertyConfigurationCollection[2].IsShown = false;
            XmlElement saved = Serialize(configuration);
            File.Delete(gone);

            var loaded = new PublishConfiguration();
            // Only the missing drawing's path comes back, and the loaded configuration holds just
            // Kept.
            Assert.Equal(new[] { gone }, loaded.LoadConfiguration(saved));

            // Dropping the second drawing from the source leaves both sides with only Kept to
            // compare.
            configuration.DWGConfigurationCollection.RemoveAt(1);
            Assert.True(loaded.IsEquivalent(configuration));
            Assert.False(loaded.IsMapDefinitionCombined);
            FeatureClassPublishConfiguration lots = loaded.DWGConfigurationCollection[0].SchemaConfigurationCollection[0].FeatureClassConfigurationCollection[0];
            // The saved rename and filter survive, and OriginalName still holds Parcels, the
            // class's name in the data.
            Assert.Equal(new[] { "Lots", "Parcels", "Area > 5" }, new[] { lots.Name, lots.OriginalName, lots.Filter });
            // Loading restores each property's back reference to its feature class.
            Assert.Same(lots, lots.PropertyConfigurationCollection[0].ParentFeatureClass);
            parcels.PropertyConfigurationCollection[1].IsShown = false;
            // Visibility counts for equivalence, so hiding a second property on the source alone
            // breaks it.
            Assert.False(loaded.IsEquivalent(configuration));
            // The first property is an identity property, so the rename is cancelled and FeatId
            // stays.
            lots.PropertyConfigurationCollection[0].Name = "Key";
            Assert.Equal("FeatId", lots.PropertyConfigurationCollection[0].Name);
        }

        [Fact]
        public void ApplyFromRebuildsEachDrawingFromItsDataAndTakesTheSettingsByOriginalName()
        {
            PublishConfiguration source = Drawings.Configuration(Drawings.Site(), null, Drawings.Create("Plan"));
            FeatureClassPublishConfiguration parcels = source.DWGConfigurationCollection[0].SchemaConfigurationCollection[0].FeatureClassConfigurationCollection[0];
            parcels.Name = "Lots";
            parcels.PropertyConfigurationCollection[1].Name = "Holder";

            var target = new PublishConfiguration();
            // Builds new drawing configurations from the source's drawings and carries the renames
            // across by each item's original name.
            target.ApplyFrom(source);

            Assert.True(target.IsEquivalent(source));
            // The target holds its own drawing configurations rather than sharing the source's.
            Assert.NotSame(source.DWGConfigurationCollection[0], target.DWGConfigurationCollection[0]);
            string mapping = target.DWGConfigurationCollection[0].GetMappingXML(true);
            // The mapping pairs each original name with its new one: Parcels becomes Lots, Owner
            // becomes Holder and FeatId keeps its name.
            Assert.Contains("<Class Name=\"Parcels\" NewName=\"Lots\"><Property Name=\"FeatId\" NewName=\"FeatId\" /><Property Name=\"Owner\" NewName=\"Holder\" />", mapping);
        }

        [Fact]
        public void NewerVersionsAndMissingOriginalNamesAreRefused()
        {
            var document = new XmlDocument();
            XmlElement element = document.CreateElement("Configuration");
            // A Version newer than the loader reads is refused with FormatException.
            element.SetAttribute("Version", "3");
            Assert.Throws<FormatException>(() => new PublishConfiguration().LoadConfiguration(element));

            element = document.CreateElement("Configuration");
            // The schema element has a Name but no original name, which loading rejects with
            // ArgumentException.
            element.InnerXml = "<DWGConfigurationCollection><DWGConfiguration UseCurrentConnection=\"True\"><SchemaConfiguration Name=\"S\" /></DWGConfiguration></DWGConfigurationCollection>";
            Assert.Throws<ArgumentException>(() => new PublishConfiguration().LoadConfiguration(element));
        }

        [Fact]
        public void IdentityPropertiesStayShownAndKeepTheirNameWhileOthersAreRenamedWithoutReservedCharacters()
        {
            var id = new PropertyPublishConfiguration("FeatId", true);
            string reason = null;
            // A refused rename raises RenameCancelled with its reason instead of throwing.
            id.RenameCancelled += (s, e) => reason = e.CancelReason;
            id.Name = "Key";
            Assert.Equal("FeatId", id.Name);
            Assert.Equal("An identity property cannot be renamed.", reason);
            // Hiding an identity property throws rather than raising the cancel event.
            Assert.Throws<InvalidOperationException>(() => id.IsShown = false);

            var owner = new PropertyPublishConfiguration("Owner", false);
            // The reserved characters &, % and $ are stripped, so A&B%C$ becomes ABC.
            owner.Name = "A&B%C$";
            Assert.Equal("ABC", owner.Name);
            // An empty name falls back to the property's original name.
            owner.Name = string.Empty;
            Assert.Equal("Owner", owner.Name);
        }
    }
}
