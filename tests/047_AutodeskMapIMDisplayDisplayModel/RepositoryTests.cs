/*
 * Exercises the display model repository on a temporary town set up by TownFixture. Saving writes
 * files under the repository folder by resource id, and loading maps a file back to its id.
 * Copying re-roots the layers' ids, deleting removes the copy's files, and Saving, Loading and
 * Deleting handlers can cancel. The tests also cover the exceptions for unsaved models, existing
 * targets, unwritable folders and missing resources, and the zip backup of a saved model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Xunit;

namespace Tests.DisplayModelManagement
{
    [Collection("Framework start")]
    public class RepositoryTests
    {
        [Fact]
        public void ModelIsSavedLoadedCopiedAndDeletedInTheSettingsFolder()
        {
            using (var town = new TownFixture())
            {
                IDisplayModelRepository repository = town.CreateRepository();
                var events = new List<string>();
                repository.Saved += (s, e) => events.Add("saved " + e.DisplayModelResourceId);
                repository.Loaded += (s, e) => events.Add("loaded " + e.DisplayModelResourceId);
                IDisplayModel model = DefaultDisplayModelCreator.Create(town.Settings, town.Application.Workspace);

                // The resource id "/Town/Town.tbdm" becomes the path Town/Town.tbdm under
                // RepositoryPath, with the map and each layer file written beside it.
                repository.SaveAs(model, "/Town/Town.tbdm", false);

                string folder = Path.Combine(town.RepositoryPath, "Town");
                Assert.True(File.Exists(Path.Combine(folder, "Town.tbdm")));
                Assert.True(File.Exists(Path.Combine(folder, "Map1.tbdmmap")));
                Assert.True(File.Exists(Path.Combine(folder, "PARCEL_LBL.layer")));

                // A file name of the repository is taken as its resource id.
                IDisplayModel loaded = repository.Load(Path.Combine(folder, "Town.tbdm"));
                Assert.Equal("/Town/Town.tbdm", loaded.ResourceId);
                IDisplayModelMap map = Assert.Single(loaded.Maps);
                Assert.Equal(model.Maps[0].Layers.Select(l => l.NodeName), map.Layers.Select(l => l.NodeName));
                Assert.Equal("OSGeo.SQLite", map.Layers[0].FeatureSource.Provider);
                Assert.Equal(new[] { "saved /Town/Town.tbdm", "loaded /Town/Town.tbdm" }, events);

                // The copy's layers move under /Copy while the loaded model keeps its /Town ids.
                // That is why deleting the copy below leaves the original's layers in place.
                IDisplayModel copy = repository.Copy(loaded, "/Copy/Town.tbdm", false);
                Assert.Equal("/Copy/ROAD.layer", copy.Maps[0].Layers[0].ResourceId);
                Assert.Equal("/Town/ROAD.layer", loaded.Maps[0].Layers[0].ResourceId);

                repository.Delete(copy, true);
                Assert.False(repository.Exists("/Copy/Town.tbdm"));
                Assert.Empty(Directory.GetFiles(Path.Combine(town.RepositoryPath, "Copy")));
                Assert.True(repository.Exists("/Town/ROAD.layer"));
            }
        }

        [Fact]
        public void HandlerCancelsLoadingSavingAndDeleting()
        {
            using (var town = new TownFixture())
            {
                IDisplayModelRepository repository = town.CreateRepository();
                IDisplayModel model = DisplayModelFactory.Create(town.Settings);
                // Only ids starting with "/No" are refused, so the save under /Yes goes through,
                // while every load and delete is refused.
                repository.Saving += (s, e) => e.Cancel = e.DisplayModelResourceId.StartsWith("/No");
                repository.Loading += (s, e) => e.Cancel = true;
                repository.Deleting += (s, e) => e.Cancel = true;

                // A cancelled save throws OperationCanceledException and writes no file.
                Assert.Throws<OperationCanceledException>(() => repository.SaveAs(model, "/No/Model.tbdm", false));
                Assert.False(repository.Exists("/No/Model.tbdm"));
                repository.SaveAs(model, "/Yes/Model.tbdm", false);
                Assert.Throws<OperationCanceledException>(() => repository.Load("/Yes/Model.tbdm"));
                Assert.Throws<OperationCanceledException>(() => repository.Delete("/Yes/Model.tbdm"));
                Assert.True(repository.Exists("/Yes/Model.tbdm"));
            }
        }

        [Fact]
        public void SavingRefusesAnUnsavedModelAndAnExistingFileWithoutOverwrite()
        {
            using (var town = new TownFixture())
            {
                IDisplayModelRepository repository = town.CreateRepository();
                IDisplayModel model = DisplayModelFactory.Create(town.Settings);

                // A model not yet saved gives Save no target, so it throws DisplayModelException.
                // SaveAs onto an existing id without overwrite throws ResourceExistsException.
                Assert.Throws<DisplayModelException>(() => repository.Save(model));
                repository.SaveAs(model, "/Model.tbdm", false);
                Assert.Throws<ResourceExistsException>(() => repository.SaveAs(DisplayModelFactory.Create(town.Settings), "/Model.tbdm", false));
                // A repository folder without write access (the system's) fails the save, and the model keeps its place.
                town.Settings.RepositoryPath = "/sys";
                // The repository is made anew after the path changes. The failed SaveAs leaves the
                // model's id at "/Model.tbdm".
                Assert.Throws<WriteFailedException>(() => town.CreateRepository().SaveAs(model, "/Locked/Model.tbdm", true, false));
                Assert.Equal("/Model.tbdm", model.ResourceId);
                Assert.Throws<ResourceDoesNotExistException>(() => repository.Load("/Missing.tbdm"));
            }
        }

        [Fact]
        public void BackupZipsTheModelMapAndLayerFiles()
        {
            using (var town = new TownFixture())
            {
                IDisplayModelRepository repository = town.CreateRepository();
                IDisplayModel model = DefaultDisplayModelCreator.Create(town.Settings, town.Application.Workspace);
                string backup = Path.Combine(town.Folder, "town");
                // Backup needs a saved model; before SaveAs it throws
                // DisplayModelIsNotSerializedException.
                Assert.Throws<DisplayModelIsNotSerializedException>(() => model.Backup(backup));

                repository.SaveAs(model, "/Town/Town.tbdm", false);
                // The zip is named after the given path plus ".tbdm.zip" and carries the comment
                // passed here.
                model.Backup(backup, town.RepositoryPath, true, "nightly");

                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(backup + ".tbdm.zip"))
                {
                    // Entry names are turned to forward slashes with no leading slash, so the
                    // checks hold whatever separator the archive stored.
                    var entries = zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Select(e => e.Name.Replace('\\', '/').TrimStart('/')).ToList();
                    Assert.Equal(6, entries.Count);
                    Assert.Contains("Town/Town.tbdm", entries);
                    Assert.Contains("Town/POLE.layer", entries);
                    Assert.Equal("nightly", zip.ZipFileComment);
                }
                // The same backup with null and false in place of the repository path and true
                // fails with DisplayModelBackupFailedException.
                Assert.Throws<DisplayModelBackupFailedException>(() => model.Backup(backup, null, false, null));
            }
        }
    }
}
