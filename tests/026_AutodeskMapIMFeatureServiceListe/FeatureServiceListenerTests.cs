/*
 * xUnit tests that make feature edits from the map side and check how the framework's class rules,
 * events, messages and commands react. The edits are inserts, updates and deletes through the
 * map's feature service, plus the ERASE, PEDIT, MOVE and CUTCLIP commands. Each test builds its
 * own TownListener in a using block, so it gets a new drawing, workspace and product setting, and
 * the framework is disposed at the end. All tests share the "Framework start" collection, so xUnit
 * never runs them in parallel. Message boxes are captured through OracleWorkspace.WithDialogs, and
 * command-line output by swapping Host.Out and restoring it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Services;
using Autodesk.Map.IM.Events;
using Autodesk.Map.IM.FeatureServiceListener;
using OSGeo.MapGuide;
using Tests.CrystalReport;
using Xunit;
using ErrorStack = ManagedInternal.ErrorStackWrapper.ErrorStack;
using Host = CadHost.Host;

namespace Tests.FeatureListener
{
    [Collection("Framework start")]
    public class FeatureServiceListenerTests
    {
        /// <summary>
        /// Looks the property up by its index in the feature's property collection and casts it to
        /// a string property, so it suits only string properties such as NAME.
        /// </summary>
        private static string Text(AcMapFeature feature, string property) => ((MgStringProperty)feature.GetProperties().GetItem(feature.GetProperties().IndexOf(property))).GetValue();

        /// <summary>Runs the action with no synchronization context, so asynchronous framework commands run at once.</summary>
        private static void Synchronously(Action action)
        {
            // The current context is kept so the finally block can put it back even when the
            // action throws, and later code on this thread again sees the host's context.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        [Fact]
        public void OpeningTheDocumentRegistersItForEditsAndClosingItUnregistersIt()
        {
            using (var town = new TownListener())
            {
                int inserted = 0;
                town.Class("ROAD").Inserted += (s, e) => inserted++;

                Assert.True(TownListener.FeatureService.InsertFeature(town.FeatureSourceId, TownListener.Road(3, "New", 0, 9, 10, 9)));
                Assert.Equal(1, inserted);

                // After the close, the same feature service refuses an edit to the source, and
                // Inserted is not raised again, so the count stays at 1.
                town.Application.Documents.Close("Town");
                Assert.False(TownListener.FeatureService.InsertFeature(town.FeatureSourceId, TownListener.Road(4, "Late", 0, 8, 10, 8)));
                Assert.Equal(1, inserted);
            }
        }

        [Fact]
        public void InAnotherProductTheDocumentIsNotRegisteredSoItsEditsAreRefused()
        {
            // TownListener sets the running product before the framework starts, and its Dispose
            // sets it back to Genuine, so this setting does not reach the other tests.
            using (var town = new TownListener(Product.Desktop))
            {
                bool ruled = false;
                town.Class("ROAD").FRuleBeforeInsert += (s, e) => ruled = true;

                Assert.False(TownListener.FeatureService.InsertFeature(town.FeatureSourceId, TownListener.Road(3, "New", 0, 9, 10, 9)));
                Assert.False(ruled);
                Assert.Null(town.Application.Services.GetService<IFeatureServiceListenerControllerService>());
            }
        }

        [Fact]
        public void AnInsertRunsTheClassRulesAndWritesTheirValuesBackToTheMapFeature()
        {
            using (var town = new TownListener())
            {
                FeatureClass road = town.Class("ROAD");
                var afterRules = new List<object>();
                // The before rule stores the FID in the event's data dictionary and the after rule
                // reads it back, so the asserts show the dictionary is carried from the before
                // rule to the after rule of the same insert; FID 3 arrives as the long 3L.
                road.FRuleBeforeInsert += (s, e) =>
                {
                    e.Feature.Attributes["NAME"].Value = "Main street";
                    e.DataDictionary["checked"] = e.Feature.FID;
                };
                road.FRuleAfterInsert += (s, e) => afterRules.Add(e.DataDictionary["checked"]);
                AcMapFeature feature = TownListener.Road(3, "main", 0, 9, 10, 9);

                Assert.True(TownListener.FeatureService.InsertFeature(town.FeatureSourceId, feature));

                Assert.Equal("Main street", Text(feature, "NAME"));
                Assert.Equal(new object[] { 3L }, afterRules);
                // The map writes the feature, with the rules' values, to its source.
                Assert.Contains("3 Main street", town.RoadNames());
            }
        }

        [Fact]
        public void AnUpdateMarksOnlyTheChangedAttributesModified()
        {
            using (var town = new TownListener())
            {
                var modified = new List<string>();
                town.Class("ROAD").Updating += (s, e) => modified.AddRange(e.Feature.Attributes.Where(a => a.Modified).Select(a => a.Name));

                // The new and old roads have the same line (0,0 to 10,0) and differ only in name
                // ("Main street" against "Main"), so NAME should be the only modified attribute.
                Assert.True(TownListener.FeatureService.UpdateFeature(town.FeatureSourceId, TownListener.Road(1, "Main street", 0, 0, 10, 0), TownListener.Road(1, "Main", 0, 0, 10, 0)));

                Assert.Equal(new[] { "NAME" }, modified);
            }
        }

        [Fact]
        public void AnUpdateWritesTheValuesOfItsAfterRulesBackToTheMapFeature()
        {
            using (var town = new TownListener())
            {
                town.Class("ROAD").FRuleAfterUpdate += (s, e) => e.Feature.Attributes["NAME"].Value = "Main street";
                // The line ends at (10,1) instead of (10,0), so the update is real; the value set
                // by the after rule must reach this new map feature, not the old one.
                AcMapFeature feature = TownListener.Road(1, "Main", 0, 0, 10, 1);

                Assert.True(TownListener.FeatureService.UpdateFeature(town.FeatureSourceId, feature, TownListener.Road(1, "Main", 0, 0, 10, 0)));

                Assert.Equal("Main street", Text(feature, "NAME"));
            }
        }

        [Fact]
        public void EditsThatRulesCancelAreCancelledInTheMapWithAMessage()
        {
            using (var town = new TownListener())
            {
                FeatureClass road = town.Class("ROAD");
                int updateCancelled = 0, deleteCancelled = 0, insertedEvents = 0;
                road.Updating += (s, e) => e.Cancel = true;
                road.UpdatingCanceled += (s, e) => updateCancelled++;
                road.FRuleBeforeDelete += (s, e) => e.Cancel = true;
                road.DeletingCanceled += (s, e) => deleteCancelled++;
                road.FRuleBeforeInsert += (s, e) => e.Cancel = true;
                road.Inserted += (s, e) => insertedEvents++;
                // The flags start true, so a call that never returned false would fail the asserts
                // below.
                bool inserted = true, updated = true, deleted = true;

                List<string> messages = OracleWorkspace.WithDialogs(() =>
                {
                    inserted = TownListener.FeatureService.InsertFeature(town.FeatureSourceId, TownListener.Road(3, "New", 0, 9, 10, 9));
                    updated = TownListener.FeatureService.UpdateFeature(town.FeatureSourceId, TownListener.Road(1, "Main street", 0, 0, 10, 0), TownListener.Road(1, "Main", 0, 0, 10, 0));
                    deleted = TownListener.FeatureService.DeleteFeature(town.FeatureSourceId, TownListener.Feature("ROAD", 2));
                });

                // A refused insert is cancelled in the map without a message.
                Assert.False(inserted);
                Assert.Equal(0, insertedEvents);
                Assert.DoesNotContain("3 New", town.RoadNames());
                Assert.False(updated);
                Assert.False(deleted);
                Assert.Equal(1, updateCancelled);
                Assert.Equal(1, deleteCancelled);
                // The cancelled update and the cancelled delete each show a message ending with
                // this sentence, which gives two; the refused insert adds none.
                Assert.Equal(2, messages.Count(m => m.EndsWith("The update was cancelled.")));
            }
        }

        [Fact]
        public void CompoundFeaturesAndInvalidGeometriesAreRefused()
        {
            using (var town = new TownListener())
            {
                bool compoundUpdated = true, degenerateInserted = true;

                List<string> messages = OracleWorkspace.WithDialogs(() =>
                {
                    // NETWORK is declared in the TownListener schema with the class type
                    // CompoundLine.
                    compoundUpdated = TownListener.FeatureService.UpdateFeature(town.FeatureSourceId, TownListener.Feature("NETWORK", 1), TownListener.Feature("NETWORK", 1));
                    // Both points of this line are (4,4), so it has zero length.
                    degenerateInserted = TownListener.FeatureService.InsertFeature(town.FeatureSourceId, TownListener.Road(3, "Dot", 4, 4, 4, 4));
                });

                Assert.False(compoundUpdated);
                Assert.False(degenerateInserted);
                Assert.Contains(messages, m => m.Contains("compound feature class NETWORK"));
                Assert.Contains(messages, m => m.EndsWith("The geometry of the inserted feature is not valid."));
            }
        }

        [Fact]
        public void TheControllerServiceSwitchesTheListenerOff()
        {
            using (var town = new TownListener())
            {
                var controller = town.Application.Services.GetService<IFeatureServiceListenerControllerService>();
                bool ruled = false;
                town.Class("ROAD").FRuleBeforeInsert += (s, e) => ruled = true;
                // With the listener off, the insert below goes through without running the class
                // rules.
                controller.Enabled.Value = false;
                try
                {
                    Assert.True(TownListener.FeatureService.InsertFeature(town.FeatureSourceId, TownListener.Road(3, "New", 0, 9, 10, 9)));
                    Assert.False(ruled);
                }
                finally
                {
                    // Restored in finally so a failed assert does not leave the listener switched
                    // off.
                    controller.Enabled.Value = true;
                }
                // Once the listener is on again, the same kind of insert runs the before-insert
                // rule.
                Assert.True(TownListener.FeatureService.InsertFeature(town.FeatureSourceId, TownListener.Road(4, "Next", 0, 8, 10, 8)));
                Assert.True(ruled);
            }
        }

        [Fact]
        public void EraseAsksOnceThenDeletesTheRowsExceptThoseARuleKeeps()
        {
            using (var town = new TownListener())
            {
                // Only road 2 has its delete cancelled by the rule.
                town.Class("ROAD").Deleting += (s, e) => e.Cancel = e.FID == 2;
                // Collects the handles of the entities of roads 1 and 2, joined by spaces, so they
                // can be typed at the ERASE selection prompt.
                string handles = string.Join(" ", town.DrawRoads(town.Layer("ROAD"), 1, 2).GetObjectIds().Select(id => ((DBObject)id.GetObject(OpenMode.ForRead)).Handle.ToString()));
                var listed = new List<int>();
                var kept = new List<long>();
                // The feature service is static and shared between tests, so this handler is
                // removed in finally.
                EventHandler<AcMapFeatureEventArgs> cancelled = (s, e) => kept.Add(e.GetFeature().GetTopobaseFeatureFID());
                TownListener.FeatureService.FeatureDeleteCancelled += cancelled;
                try
                {
                    // The second newline ends the object selection. The dialog handler counts the
                    // features listed and answers Yes.
                    OracleWorkspace.WithDialogs(() => Host.Run(new StringReader("ERASE\n" + handles + "\n")),
                        dialog =>
                        {
                            listed.Add(OracleWorkspace.Control<ListBox>(dialog, "listFeatures").Items.Count);
                            dialog.DialogResult = DialogResult.Yes;
                        });
                }
                finally
                {
                    TownListener.FeatureService.FeatureDeleteCancelled -= cancelled;
                }

                // A single dialog listing both features shows that ERASE asks once for the whole
                // selection.
                Assert.Equal(new[] { 2 }, listed);
                Assert.Equal(new[] { 2L }, kept);
                Assert.Equal(new[] { "2 Hill" }, town.RoadNames());
            }
        }

        [Fact]
        public void DecliningTheEraseKeepsEveryFeature()
        {
            using (var town = new TownListener())
            {
                AcMapSelection selection = TownListener.MapSelection(town.DrawRoads(town.Layer("ROAD"), 1, 2));
                int erased = -1;

                // The lambda reports success only when EraseFeatures erased something. Answering
                // No should make it return 0, and both roads stay in the database.
                OracleWorkspace.WithDialogs(() => TownListener.Editing.RunBulkCommand("ERASE", () => (erased = TownListener.Editing.EraseFeatures(selection, true)) > 0),
                    dialog => dialog.DialogResult = DialogResult.No);

                Assert.Equal(0, erased);
                Assert.Equal(new[] { "1 Main", "2 Hill" }, town.RoadNames());
            }
        }

        [Fact]
        public void PeditChangesOneFeatureAndRunsItsAfterRulesWhenTheCommandEnds()
        {
            using (var town = new TownListener())
            {
                var afterRules = new List<long>();
                town.Class("ROAD").FRuleAfterUpdate += (s, e) => afterRules.Add(e.FID);
                // The flags start opposite to their expected values, so the asserts prove both
                // calls wrote them.
                bool first = false, second = true;
                int duringCommand = -1;

                TownListener.Editing.RunBulkCommand("PEDIT", () =>
                {
                    first = TownListener.FeatureService.UpdateFeature(town.FeatureSourceId, TownListener.Road(1, "Main", 0, 0, 10, 1), TownListener.Road(1, "Main", 0, 0, 10, 0));
                    // This second update in the same PEDIT is refused, because the command changes
                    // only one feature.
                    second = TownListener.FeatureService.UpdateFeature(town.FeatureSourceId, TownListener.Road(2, "Hill", 0, 5, 10, 6), TownListener.Road(2, "Hill", 0, 5, 10, 5));
                    // Taken inside the command: 0 here and one FID after it shows that after rules
                    // are deferred until the command ends.
                    duringCommand = afterRules.Count;
                    return true;
                });

                Assert.True(first);
                Assert.False(second);
                Assert.Equal(0, duringCommand);
                Assert.Equal(new[] { 1L }, afterRules);
                Assert.Equal("Modifying multiple industry model based features is not supported with this command.", ErrorStack.Entries.Peek());
            }
        }

        [Fact]
        public void MovingMoreThanFiveSelectedFeaturesReportsProgress()
        {
            using (var town = new TownListener())
            {
                var output = new StringWriter();
                TextWriter console = Host.Out;
                Host.Out = output;
                try
                {
                    var layer = town.Layer("ROAD");
                    // The first pass moves two selected features and the second moves six; "|"
                    // marks where each pass's output ends.
                    foreach (long[] fids in new[] { new long[] { 1, 2 }, new long[] { 1, 2, 3, 4, 5, 6 } })
                    {
                        town.Drawing.Editor.SetImpliedSelection(town.DrawRoads(layer, fids).GetObjectIds());
                        TownListener.Editing.RunBulkCommand("MOVE", () => TownListener.FeatureService.UpdateFeature(town.FeatureSourceId, TownListener.Road(1, "Main", 1, 0, 11, 0), TownListener.Road(1, "Main", 0, 0, 10, 0)));
                        output.Write("|");
                    }
                }
                finally
                {
                    Host.Out = console;
                }

                // Only the pass with more than five features writes "Moving features"; the
                // two-feature pass writes nothing.
                Assert.Equal(new[] { "", "Moving features" }, output.ToString().Split('|').Take(2).Select(s => s.Trim()));
            }
        }

        [Fact]
        public void OnlyTheListedEditingCommandsOpenASession()
        {
            using (new TownListener())
            {
                // An unlisted command name and the name NONE fail with different exception types.
                Assert.Throws<ArgumentException>(() => TownListener.Editing.RunBulkCommand("LINE", () => true));
                Assert.Throws<ArgumentOutOfRangeException>(() => TownListener.Editing.RunBulkCommand("NONE", () => true));
            }
        }

        [Fact]
        public void TheSchemaEditorOfAModelSourceOpensTheAdministratorInstead()
        {
            using (var town = new TownListener())
            {
                int admin = 0;
                // TBADMIN is replaced by a handler that only counts its runs.
                town.Application.Services.GetService<ICommandRegistry>().Register("TBADMIN", null, args => admin++);
                AcMapMap map = AcMapMap.GetMap(town.Drawing.Database);

                // Run without a synchronization context so the framework command has run before
                // the count is checked.
                Synchronously(() =>
                {
                    Assert.False(map.OpenSchemaEditor(town.FeatureSourceId));
                    // Only one of these two calls reaches TBADMIN, as the count of 1 below shows.
                    Assert.True(map.OpenSchemaEditor(new MgResourceIdentifier("Library://Roads.FeatureSource")));
                });

                Assert.Equal(1, admin);
            }
        }

        [Fact]
        public void TheCreateCommandOnAModelLayerDigitizesTheLayersClassThroughTheFramework()
        {
            using (var town = new TownListener())
            {
                var digitized = new List<object>();
                // TBDIGITIZE is replaced by a handler that records the arguments it gets.
                town.Application.Services.GetService<ICommandRegistry>().Register("TBDIGITIZE", null, args => digitized.AddRange(args));
                AcMapLayer road = town.Layer("ROAD");

                Synchronously(() =>
                {
                    Assert.True(TownListener.Editing.InvokeCreateCommand(road, AcMapEditingService.MapActionTypes.Line));
                    // Polyline still returns true, but it digitizes nothing and leaves the
                    // multi-feature message on the error stack.
                    Assert.True(TownListener.Editing.InvokeCreateCommand(road, AcMapEditingService.MapActionTypes.Polyline));
                });

                // Only the Line call digitized, and its single argument is the layer's ROAD class
                // itself.
                Assert.Same(town.Class("ROAD"), Assert.Single(digitized));
                Assert.Equal("A multi feature cannot be digitized.", ErrorStack.Entries.Peek());
            }
        }

        [Fact]
        public void TheDigitizeMenuOfAModelLayerOffersOnlyItsClassesGeometry()
        {
            using (var town = new TownListener())
            {
                AcMapLayer road = town.Layer("ROAD");
                // Of the five action types, the ROAD line class should be offered only Line and
                // Label.
                var offered = new[] { AcMapEditingService.MapActionTypes.Point, AcMapEditingService.MapActionTypes.Line, AcMapEditingService.MapActionTypes.Area, AcMapEditingService.MapActionTypes.Polygon, AcMapEditingService.MapActionTypes.Label }
                    .Where(type => TownListener.Editing.AppendContextMenu(road, type)).ToArray();

                Assert.Equal(new[] { AcMapEditingService.MapActionTypes.Line, AcMapEditingService.MapActionTypes.Label }, offered);
            }
        }

        [Fact]
        public void CloningIsRefusedWhileCutclipRuns()
        {
            using (new TownListener())
            {
                bool duringCutclip = true;

                // The lambda records whether cloning is supported while CUTCLIP runs and returns
                // true when it is refused.
                TownListener.Editing.RunBulkCommand("CUTCLIP", () => !(duringCutclip = TownListener.Editing.EditingCloningSupported()));

                Assert.False(duringCutclip);
                // After CUTCLIP ends, cloning is supported again.
                Assert.True(TownListener.Editing.EditingCloningSupported());
            }
        }

        [Fact]
        public void ALayerOfAClassWithOrientationRotatesInTheDocumentsAngleUnit()
        {
            using (var town = new TownListener())
            {
                AcMapLayerOrientationProperties pole = town.Layer("POLE").OrientationProperties;

                Assert.Equal("ORIENTATION", pole.PropertyName);
                Assert.Equal(1, pole.Units);
                Assert.Equal(0, pole.Direction);
                Assert.Equal(90.0, pole.ReferenceAngle, 9);
                // ROAD has no orientation column in the schema, so its layer has no orientation
                // properties.
                Assert.Null(town.Layer("ROAD").OrientationProperties);
            }
        }
    }
}
