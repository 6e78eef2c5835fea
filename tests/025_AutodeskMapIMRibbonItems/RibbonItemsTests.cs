/*
 * Tests the display model service that the ribbon's commands use. RibbonTown sets up a workspace,
 * a saved town model and a drawing host for each test. The service is a shared singleton, so each
 * test that subscribes to StateChanged removes its listener in finally and resets any flag it
 * changed. Drawing a model creates one associated map document, whose layers DrawnMap reads. Save
 * and open run through their command line forms, and RibbonTown.CommandLine captures their output.
 * The last test uses the document service to follow the active document and the selected location.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.ResourceManager;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.RibbonItems;
using Autodesk.Map.IM.RibbonItems.OpenDisplayModel;
using Autodesk.Map.IM.RibbonItems.SaveDisplayModel;
using OSGeo.MapGuide;
using Xunit;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.RibbonItems
{
    /// <summary>
    /// The display model commands of the ribbon (TBDMSAVE, TBDMOPEN, TBGENERATEGRAPHIC...) run in a WPF control, which
    /// does not load under Mono; these tests drive the parts of their jobs that the control hands on to: the display
    /// model UI service, the command line forms of open and save, and the ribbon's document service.
    /// </summary>
    [Collection("Framework start")]
    public class RibbonItemsTests
    {
        /// <summary>
        /// Single fails unless drawing left exactly one document associated with the generator's
        /// model. That document's map holds the drawn layers.
        /// </summary>
        private static AcMapMap DrawnMap(RibbonTown town)
        {
            return ((IMapDocument)town.Generator.DocumentManager.GetAssociatedDocuments(town.Generator.DisplayModel).Single()).AssociatedMap;
        }

        [Fact]
        public void GenerateGraphicDrawsTheCurrentModelAndLaterLayerChangesInItsDrawingMarkItModified()
        {
            using (var town = new RibbonTown())
            {
                RibbonDisplayModelUIService service = RibbonDisplayModelUIService.Instance();
                var events = new List<StateChangeEvent>();
                // Only the event ids are kept, so the assertions can check which changes were
                // announced.
                UiStateChangeEventHandler listener = (s, e) => events.Add(e.Id);
                service.StateChanged += listener;
                try
                {
                    service.CurrentDisplayModel = town.SaveTownModel();
                    service.ShowProgressBar = false;

                    service.DrawDisplayModel();

                    // The drawn map has one layer for each feature class of the town model: ROAD,
                    // then PARCEL.
                    Assert.Equal(new[] { "ROAD", "PARCEL" }, DrawnMap(town).GetLayers().Select(l => l.Name));
                    Assert.Equal("/Town/Town.tbdm", service.CurrentDisplayModelResourceId);
                    Assert.Contains(StateChangeEvent.GraphicsGeneratorDisplayModelChanged, events);
                    // Drawing writes the drawing's resources; only a change made afterwards (a style edited in the
                    // display manager) makes the model differ from its drawing.
                    Assert.False(service.DisplayModelWasModifiedInDisplayManager);
                    var resources = (MgResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);
                    var road = new MgResourceIdentifier("Library://ROAD.LayerDefinition");
                    // Writing the road layer's content back unchanged is enough to count as an
                    // edit made in the display manager.
                    resources.SetResource(road, resources.GetResourceContent(road), null);
                    Assert.True(service.DisplayModelWasModifiedInDisplayManager);
                }
                finally
                {
                    service.StateChanged -= listener;
                    // Reset here because the singleton would otherwise carry the flag into later
                    // tests.
                    service.DisplayModelWasModifiedInDisplayManager = false;
                }
            }
        }

        [Fact]
        public void SaveOnTheCommandLineWritesTheDrawingsStateOverTheModelsFileAndMakesItCurrent()
        {
            using (var town = new RibbonTown())
            {
                RibbonDisplayModelUIService service = RibbonDisplayModelUIService.Instance();
                IDisplayModel saved = town.SaveTownModel();
                service.CurrentDisplayModel = saved;
                service.ShowProgressBar = false;
                service.DrawDisplayModel();
                AcMapMap map = DrawnMap(town);
                // Removing PARCEL from the drawing makes it differ from the saved model, so the
                // save should keep only ROAD.
                map.GetLayers().Remove(map.GetLayers().GetItem("PARCEL"));
                // As the loader sets it: only the application's drawings are imported.
                IDocumentManager drawings = town.Generator.DocumentManager;
                // The filter accepts a drawing only when one of the generator's managed map
                // documents wraps it.
                town.Generator.DocumentBelongsToApplication = d => drawings.ManagedDocuments.OfType<IMapDocument>().Any(m => m.AutoCadDocument == d);

                var command = new SaveDisplayModelCli(saved, CadApplication.DocumentManager.MdiActiveDocument, service);
                string commandLine = RibbonTown.CommandLine(() =>
                {
                    Assert.True(command.CheckOldDmExist());
                    Assert.True(command.CanWriteDisplayModel());
                    // The model built from the drawing's current state is saved over the old
                    // model's file.
                    command.SaveDisplayModel(service.ImportAndSynchronizeDisplayModel(saved));
                });

                Assert.Contains("Display model /Town/Town.tbdm saved.", commandLine);
                IDisplayModel reloaded = service.DisplayModelRepository.Load("/Town/Town.tbdm");
                Assert.Equal(new[] { "ROAD" }, reloaded.Maps.Single().Layers.Select(l => l.FeatureClassName));
                // The saved model becomes current as a new instance with the same resource id, and
                // it heads the last-used list.
                Assert.NotSame(saved, service.CurrentDisplayModel);
                Assert.Equal("/Town/Town.tbdm", service.CurrentDisplayModelResourceId);
                Assert.Equal("/Town/Town.tbdm", service.LastUsedDisplayModels.First());
            }
        }

        [Fact]
        public void SaveRefusesWithoutAModelForAModelWithoutFileAndForAReadOnlyFile()
        {
            using (var town = new RibbonTown())
            {
                RibbonDisplayModelUIService service = RibbonDisplayModelUIService.Instance();
                IDisplayModel saved = town.SaveTownModel();
                var document = CadApplication.DocumentManager.MdiActiveDocument;
                string commandLine = RibbonTown.CommandLine(() =>
                {
                    // A null model reports that none is loaded. A model just made by the factory
                    // has no file yet.
                    Assert.False(new SaveDisplayModelCli(null, document, service).CheckOldDmExist());
                    Assert.False(new SaveDisplayModelCli(DisplayModelFactory.Create(town.Settings), document, service).CheckOldDmExist());
                    // The read-only attribute makes the write check fail. Finally restores it so
                    // that later saves of this file are not refused.
                    File.SetAttributes(saved.FileName, FileAttributes.ReadOnly);
                    try
                    {
                        Assert.False(new SaveDisplayModelCli(saved, document, service).CanWriteDisplayModel());
                    }
                    finally
                    {
                        File.SetAttributes(saved.FileName, FileAttributes.Normal);
                    }
                });

                // Each refusal prints one line, in the same order as the checks above.
                Assert.Equal(new[] { "No display model is loaded.", "The display model has no file yet. Use Save As.", "The selected file is read-only." },
                    commandLine.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        [Fact]
        public void OpenOnTheCommandLineTakesAnExistingFileWhoseResourceIdLoadsTheModel()
        {
            using (var town = new RibbonTown())
            {
                RibbonDisplayModelUIService service = RibbonDisplayModelUIService.Instance();
                IDisplayModel saved = town.SaveTownModel();
                IOpenDisplayModelCommand command = new OpenDisplayModelCli(CadApplication.DocumentManager.MdiActiveDocument);
                string missing = Path.Combine(town.Folder, "Missing.tbdm");
                string commandLine = null;
                // Inside Scripted, UseCommandLine is true, so open asks on the command line.
                // Afterwards it is false again, as the last assertion checks.
                RibbonTown.Scripted(() =>
                {
                    Assert.True(RibbonDisplayModelUIService.UseCommandLine());
                    commandLine = RibbonTown.CommandLine(() =>
                    {
                        // Two quoted answers are queued: the missing path first, then the saved
                        // model's file.
                        CadHost.Host.Queue("\"" + missing + "\"\n\"" + saved.FileName + "\"\n");
                        // The first answer is refused with a not-found line, and the second is
                        // accepted.
                        Assert.False(command.AskForDisplayModelFile());
                        Assert.True(command.AskForDisplayModelFile());
                    });
                });

                Assert.Contains("Display model file " + missing + " not found.", commandLine);
                Assert.Equal("Town.tbdm", command.FileName);
                // The file's full path maps to a resource id under the repository path, and that
                // id loads the model that was saved.
                string resourceId = ResourceService.GetResourceIdForDisplayModelFileName(command.FullPathName, service.RepositoryPath);
                Assert.Equal("/Town/Town.tbdm", resourceId);
                Assert.Equal(saved.Definition.Name, service.DisplayModelRepository.Load(resourceId).Definition.Name);
                Assert.False(RibbonDisplayModelUIService.UseCommandLine());
            }
        }

        [Fact]
        public void RemovingALastUsedModelTellsTheRibbonAndTheMappingNeedsAWorkspace()
        {
            using (var town = new RibbonTown())
            {
                RibbonDisplayModelUIService service = RibbonDisplayModelUIService.Instance();
                // MapGuideConfig is created once and the same object is returned while the
                // workspace is open. After RibbonTown is disposed, it is null again.
                Assert.NotNull(service.MapGuideConfig);
                Assert.Same(service.MapGuideConfig, service.MapGuideConfig);
                service.PushLastUsedDisplayModel("/A.tbdm", "A");
                service.PushLastUsedDisplayModel("/B.tbdm", "B");
                var events = new List<StateChangeEvent>();
                UiStateChangeEventHandler listener = (s, e) => events.Add(e.Id);
                service.StateChanged += listener;
                try
                {
                    // Removing an entry raises exactly one event, the change to the last-used
                    // list.
                    service.RemoveFromUsedDisplayModels("/B.tbdm");
                }
                finally
                {
                    service.StateChanged -= listener;
                }

                Assert.Equal(new[] { "/A.tbdm" }, service.LastUsedDisplayModels);
                Assert.Equal("DisplayModelLastUsedListChanged", string.Join(" ", events));
            }
            Assert.Null(RibbonDisplayModelUIService.Instance().MapGuideConfig);
        }

        [Fact]
        public void DocumentServiceSetsTheJobEnabledVariableOfTheActiveDocumentAndTellsLocationChanges()
        {
            using (var town = new RibbonTown())
            {
                // The document service is also a shared instance, so its listener is removed in
                // finally.
                RibbonSourceUIService service = RibbonSourceUIService.Instance;
                var events = new List<StateChangeEvent>();
                UiStateChangeEventHandler listener = (s, e) => events.Add(e.Id);
                service.StateChanged += listener;
                try
                {
                    Document townDocument = town.Open("Town", Path.Combine(town.Folder, "Town.sqlite"));
                    // Opening a document makes it active and sets the variable from it: 1 for the
                    // town, and 0 for the plan, whose schema holds only a dictionary table.
                    Assert.Equal("1", CadApplication.GetSystemVariable("TBISCURRENTDOCUMENTJOBENABLED"));
                    Document plan = town.Open("Plan", town.CreateDatabase("Plan", "CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT);"));
                    Assert.Equal("0", CadApplication.GetSystemVariable("TBISCURRENTDOCUMENTJOBENABLED"));

                    // Setting ActiveDocument activates the document in the application and sets
                    // the variable again.
                    service.ActiveDocument = townDocument;
                    Assert.Same(townDocument, town.Application.Documents.Active);
                    Assert.Equal("1", CadApplication.GetSystemVariable("TBISCURRENTDOCUMENTJOBENABLED"));
                    var centre = new Autodesk.Map.IM.Data.Doc.LocationDef("Centre");
                    // Adding the location raises LocationAdded, and selecting it then raises
                    // LocationChanged.
                    townDocument.Connection.LocationDefs.Add(centre);
                    service.SelectedLocation = centre;
                    Assert.Same(centre, service.SelectedLocation);
                }
                finally
                {
                    service.StateChanged -= listener;
                }

                // Distinct drops repeated events and keeps the order in which each first occurred.
                Assert.Equal("WorkspaceOpened DocumentDeActivated ActiveDocumentChanged LocationAdded LocationChanged", string.Join(" ", events.Distinct()));
            }
        }
    }
}
