using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Display.Web;
using Autodesk.Map.IM.Forms.Events;
using Autodesk.Map.IM.RibbonItems.Properties;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Map.IM.RibbonItems
{
    /// <summary>
    /// The state behind the display model ribbon control and its commands: the active application's graphics
    /// generator and display settings, the model it shows, whether that model was changed in a drawing's display
    /// manager or is unsaved, and the last used models. Changes are told through <see cref="StateChanged"/>.
    /// </summary>
    internal class RibbonDisplayModelUIService
    {
        private static RibbonDisplayModelUIService instance;

        private Forms.Application activeApplication;
        private IGraphicsGenerator hookedGenerator;
        private IDisplayModelRepository hookedRepository;

        /// <summary>Set while the service draws or imports: the drawings' resources change then by its own work.</summary>
        private bool generating;

        private TBWebConfig mapGuideConfig;
        private Workspace mapGuideConfigWorkspace;

        private RibbonDisplayModelUIService()
        {
            // A layer or style changed in a drawing's display manager changes the drawing's resources.
            var resourceService = (AcMapResourceService)AcMapServiceFactory.GetService(AcServiceType.Resource);
            resourceService.ResourceAdded += OnMapResourceChanged;
            resourceService.ResourceModified += OnMapResourceChanged;
            resourceService.ResourceRemoved += OnMapResourceChanged;
            Forms.Application.ApplicationActivated += OnApplicationActivated;
            Attach(Forms.Application.Active);
        }

        /// <summary>
        /// Occurs when the state changed.
        /// </summary>
        public event UiStateChangeEventHandler StateChanged;

        /// <summary>
        /// The one service, made on first use.
        /// </summary>
        public static RibbonDisplayModelUIService Instance()
        {
            return instance ?? (instance = new RibbonDisplayModelUIService());
        }

        /// <summary>
        /// Whether the commands read their input from the command line instead of dialogs: so while the host's file
        /// dialogs are off (FILEDIA 0), as in scripts.
        /// </summary>
        public static bool UseCommandLine()
        {
            return Convert.ToInt32(CadApplication.GetSystemVariable("FILEDIA")) == 0;
        }

        public Forms.Application ActiveApplication => activeApplication;

        /// <summary>The workspace of the active application; null while none is open.</summary>
        public Workspace CurrentWorkspace => activeApplication?.Workspace;

        /// <summary>The graphics generator of the active application, or null.</summary>
        public IGraphicsGenerator ActiveGraphicsGenerator => activeApplication?.Services.GetService<IGraphicsGenerator>();

        /// <summary>The display model of the graphics generator; null without one.</summary>
        public IDisplayModel CurrentDisplayModel
        {
            get
            {
                return ActiveGraphicsGenerator?.DisplayModel;
            }

            set
            {
                IGraphicsGenerator generator = ActiveGraphicsGenerator;
                if (generator != null)
                {
                    generator.DisplayModel = value;
                }
            }
        }

        public IDisplayModel PreviousDisplayModel => ActiveGraphicsGenerator?.PreviousDisplayModel;

        /// <summary>The resource id of the current display model; null without a model or for one with no file.</summary>
        public string CurrentDisplayModelResourceId
        {
            get
            {
                IDisplayModel displayModel = CurrentDisplayModel;
                return displayModel == null || string.IsNullOrEmpty(displayModel.ResourceId) ? null : displayModel.ResourceId;
            }
        }

        /// <summary>The resource id of the entry selected in the ribbon's list; null when none is.</summary>
        public string SelectedDisplayModelResourceId { get; set; }

        /// <summary>Set when the layers of a drawing of the current model change outside graphics generation.</summary>
        public bool DisplayModelWasModifiedInDisplayManager { get; set; }

        public bool DisplayModelIsUnsaved { get; set; }

        public IDisplayModelRepository DisplayModelRepository => ActiveGraphicsGenerator?.DisplayModelRepository;

        /// <summary>The display model repository folder of the display settings; null without settings.</summary>
        public string RepositoryPath => Settings?.RepositoryPath;

        /// <summary>The last used display models: resource id to name, the last used first.</summary>
        public IDictionary<string, string> LastUsedDisplayModelsDictionary => Settings?.LastUsedDisplayModelDictionary ?? new Dictionary<string, string>();

        /// <summary>The resource ids of the last used display models, the last used first.</summary>
        public IList<string> LastUsedDisplayModels => LastUsedDisplayModelsDictionary.Keys.ToList();

        /// <summary>
        /// The web configuration of the open workspace (one per workspace); null while no workspace is open, that is
        /// while the user is not logged in.
        /// </summary>
        public TBWebConfig MapGuideConfig
        {
            get
            {
                Workspace workspace = CurrentWorkspace;
                if (workspace == null)
                {
                    return null;
                }

                if (mapGuideConfig == null || mapGuideConfigWorkspace != workspace)
                {
                    mapGuideConfig = new TBWebConfig();
                    mapGuideConfigWorkspace = workspace;
                }

                return mapGuideConfig;
            }
        }

        /// <summary>The number of drawings the graphics generator manages.</summary>
        public int NumberOfManagedDocuments => ActiveGraphicsGenerator?.DocumentManager.Count ?? 0;

        /// <summary>Whether the drawings can be imported into a model: that needs the generator and an active drawing.</summary>
        public bool CanImport => ActiveGraphicsGenerator != null && CadApplication.DocumentManager.MdiActiveDocument != null;

        /// <summary>Whether a command runs in the host.</summary>
        public bool IsBusy => !CadApplication.IsQuiescent;

        public bool ShowProgressBar
        {
            get
            {
                return ActiveGraphicsGenerator?.ShowProgressBar ?? false;
            }

            set
            {
                IGraphicsGenerator generator = ActiveGraphicsGenerator;
                if (generator != null)
                {
                    generator.ShowProgressBar = value;
                }
            }
        }

        private ISettings Settings => activeApplication?.Services.GetService<ISettings>();

        /// <summary>Draws the current display model with the display settings' drawing options.</summary>
        public void DrawDisplayModel()
        {
            IGraphicsGenerator generator = ActiveGraphicsGenerator;
            if (generator == null)
            {
                throw new InvalidOperationException("Graphics generator is not registered.");
            }

            generating = true;
            try
            {
                generator.Draw();
            }
            finally
            {
                generating = false;
            }
        }

        /// <summary>
        /// Imports the open drawings into a new display model that takes the example's name and resource ids. Says so
        /// on the command line and returns null when nothing could be imported.
        /// </summary>
        public IDisplayModel ImportAndSynchronizeDisplayModel(IDisplayModel exampleDisplayModel)
        {
            IGraphicsGenerator generator = ActiveGraphicsGenerator;
            if (generator == null)
            {
                return null;
            }

            IDisplayModel displayModel;
            generating = true;
            try
            {
                displayModel = generator.ImportAndSynchronize(exampleDisplayModel, true);
            }
            finally
            {
                generating = false;
            }

            if (displayModel == null)
            {
                WriteMessage(Resources.NothingCouldBeImported);
            }

            return displayModel;
        }

        public void DetachDisplayModelDocuments(IDisplayModel displayModel)
        {
            ActiveGraphicsGenerator?.DetachDisplayModelDocuments(displayModel);
        }

        /// <summary>Writes the names of the model and its maps into their drawings, and with the flag the layer mapping too.</summary>
        public void AddDocumentsUserData(IDisplayModel displayModel, bool alsoUpdateLayerSyncInfo)
        {
            IGraphicsGenerator generator = ActiveGraphicsGenerator;
            if (generator == null)
            {
                return;
            }

            generator.DocumentManager.AddDocumentsUserData(displayModel);
            if (alsoUpdateLayerSyncInfo)
            {
                generator.DocumentManager.UpdateLayerSynchronizationInfo(displayModel);
            }
        }

        /// <summary>Pushes the model onto the settings' last used list.</summary>
        public void PushLastUsedDisplayModel(string resourceId, string displayModelName)
        {
            Settings?.PushLastUsedDisplayModel(resourceId, displayModelName);
        }

        /// <summary>Takes the model off the settings' last used list and tells the listeners.</summary>
        public void RemoveFromUsedDisplayModels(string resourceId)
        {
            ISettings settings = Settings;
            if (settings == null)
            {
                return;
            }

            settings.RemoveLastUsedDisplayModel(resourceId);
            FireStateChanged(StateChangeEvent.DisplayModelLastUsedListChanged, this, EventArgs.Empty);
        }

        /// <summary>The message of the exception followed by those of its inner exceptions, one a line.</summary>
        public string FormatExceptionText(System.Exception exception)
        {
            var text = new StringBuilder();
            for (System.Exception current = exception; current != null; current = current.InnerException)
            {
                if (text.Length > 0)
                {
                    text.AppendLine();
                }

                text.Append(current.Message);
            }

            return text.ToString();
        }

        public void ShowExceptionMessageBox(string text)
        {
            MessageBox.Show(text, Config.ProductInfo.CurrentProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowInfoMessageBox(string text)
        {
            ShowMessageBox(text, Resources.titleInformation);
        }

        public void ShowMessageBox(string text, string title)
        {
            MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>Writes the text on a line of its own on the command line of the active drawing.</summary>
        public void WriteMessage(string text)
        {
            CadApplication.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + text);
        }

        private void OnApplicationActivated(object sender, ApplicationActivatedEventArgs e)
        {
            if (activeApplication == e.ActiveApplication)
            {
                return;
            }

            if (activeApplication != null)
            {
                activeApplication.WorkspaceOpened -= OnWorkspaceOpened;
                activeApplication.WorkspaceClosed -= OnWorkspaceClosed;
                if (activeApplication.Workspace != null)
                {
                    FireStateChanged(StateChangeEvent.WorkspaceClosed, activeApplication, e);
                }
            }

            Attach(e.ActiveApplication);
        }

        private void Attach(Forms.Application application)
        {
            activeApplication = application;
            HookGenerator();
            if (application == null)
            {
                return;
            }

            application.WorkspaceOpened += OnWorkspaceOpened;
            application.WorkspaceClosed += OnWorkspaceClosed;
            if (application.Workspace != null)
            {
                FireStateChanged(StateChangeEvent.WorkspaceOpened, application, EventArgs.Empty);
            }
        }

        /// <summary>Listens to the model changes of the active application's generator and to its repository's folder.</summary>
        private void HookGenerator()
        {
            IGraphicsGenerator generator = ActiveGraphicsGenerator;
            if (hookedGenerator != generator)
            {
                if (hookedGenerator != null)
                {
                    hookedGenerator.DisplayModelChanged -= OnGeneratorDisplayModelChanged;
                }

                hookedGenerator = generator;
                if (generator != null)
                {
                    generator.DisplayModelChanged += OnGeneratorDisplayModelChanged;
                }
            }

            IDisplayModelRepository repository = generator == null ? null : generator.DisplayModelRepository;
            if (hookedRepository != repository)
            {
                if (hookedRepository != null)
                {
                    hookedRepository.RepositoryDirectoryChanged -= OnRepositoryDirectoryChanged;
                }

                hookedRepository = repository;
                if (repository != null)
                {
                    repository.RepositoryDirectoryChanged += OnRepositoryDirectoryChanged;
                }
            }
        }

        private void OnWorkspaceOpened(object sender, EventArgs e)
        {
            HookGenerator();
            FireStateChanged(StateChangeEvent.WorkspaceOpened, sender, e);
        }

        private void OnWorkspaceClosed(object sender, EventArgs e)
        {
            FireStateChanged(StateChangeEvent.WorkspaceClosed, sender, e);
        }

        private void OnGeneratorDisplayModelChanged(object sender, GraphicsGeneratorEventArgs e)
        {
            FireStateChanged(StateChangeEvent.GraphicsGeneratorDisplayModelChanged, sender, e);
        }

        private void OnRepositoryDirectoryChanged(object sender, EventArgs e)
        {
            FireStateChanged(StateChangeEvent.DisplayModelSettingsRepositoryPathChanged, sender, e);
        }

        /// <summary>
        /// A resource of the active drawing changed outside the service's own drawing and importing: if the drawing
        /// shows a map of the current model, the model no longer matches the drawing.
        /// </summary>
        private void OnMapResourceChanged(object sender, AcMapResourceEventArgs e)
        {
            IGraphicsGenerator generator = ActiveGraphicsGenerator;
            var drawing = CadApplication.DocumentManager.MdiActiveDocument;
            if (generating || generator == null || generator.DisplayModel == null || drawing == null)
            {
                return;
            }

            if (generator.DocumentManager.GetAssociatedDocuments(generator.DisplayModel).OfType<IMapDocument>().Any(document => document.AutoCadDocument == drawing))
            {
                DisplayModelWasModifiedInDisplayManager = true;
            }
        }

        private void FireStateChanged(StateChangeEvent id, object innerSender, EventArgs innerEventArgs)
        {
            StateChanged?.Invoke(this, new UiStateChangeEventArgs(id, innerSender, innerEventArgs));
        }
    }
}
