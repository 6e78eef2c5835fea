/*
 * Represents one display model file as a lazily loaded tree node. The constructor checks the file
 * and either sets a normal icon with a single placeholder map from DisplayModelMapFactory, or sets
 * an error icon and tooltip and leaves Maps null. OnFirstLoaded, given the node's TreeViewItem,
 * replaces the placeholder with the maps loaded through the graphics generator's display model
 * repository. While it loads, the icon pulses and a progress indicator is shown. DisplayModelName
 * reads the name from the file on first use and caches it.
 */
namespace Autodesk.Map.IM.Display.GUI
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Autodesk.Gis.Map.UI;

    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;
    using Autodesk.Map.IM.Display.DisplayModelManagement;
    using Autodesk.Map.IM.Display.GraphicsGeneration;
    using Autodesk.Map.IM.Display.Settings;
    using Autodesk.Map.IM.Display.GUI.Properties;
    using Autodesk.Map.IM.Forms;
    using Autodesk.Map.IM.Forms.WpfControls;
    using Autodesk.Map.IM.Tools.Extensions;
    using System.Windows.Media.Animation;

    public class DisplayModelData : ILazyLoadNode
    {
        private readonly Autodesk.Map.IM.Forms.Application application;
        /// <summary>
        /// Set only after a successful load in OnFirstLoaded; it stays false after a load error.
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// A null or empty value makes DisplayModelName read the file on the next access.
        /// </summary>
        private string displayModelName;
        private FileInfo displayModelFile;

        /// <summary>
        /// Stays null when the file was unreadable at construction.
        /// </summary>
        private ObservableCollection<InsertableMapNode> maps;

        public bool IsLoaded
        {
            get
            {
                return this.isLoaded;
            }
        }

        public void OnFirstLoaded(TreeViewItem item)
        {
            IDisplayModel displayModel = null;
            // The first TextBlock and the first Image in the item's visual tree serve as the name
            // text and the icon.
            var nameTextBlock = item.FindVisualDescendantByType<TextBlock>();
            var imageIcon = item.FindVisualDescendantByType<Image>();
            // Checked again here; on failure only the icon changes, and maps is left untouched.
            if (!this.displayModelFile.IsReadable())
            {
                imageIcon.Source = DisplayModelImageResources.DisplayModelLoadError;
                return;
            }

            // The original text is kept so the finally block can restore it after the loading
            // message.
            string format = nameTextBlock.Text;
            // Clearing removes the placeholder map before the loaded ones are added.
            this.maps.Clear();
            nameTextBlock.Text = string.Format(Resources.LoadDisplayModelTip, format);
            // Opacity fades from 0 to 1 over one second and repeats until the finally block stops
            // it by passing a null animation.
            var animation = new DoubleAnimation(
                    0,
                    1,
                    new Duration(new TimeSpan(0, 0, 1)))
            {
                RepeatBehavior = RepeatBehavior.Forever
            };
            imageIcon.BeginAnimation(UIElement.OpacityProperty, animation);
            ProgressIndicator progressIndicator = null;
            try
            {
                progressIndicator = new ProgressIndicator { ShowCancel = false };
                progressIndicator.Start(
                        Resources.DisplayModelTitle,
                        Resources.DisplayModelLoadProgressIndicatorMessage,
                        2);

                // A missing service raises InvalidOperationException, which the catch below does
                // not handle, so it propagates after the finally block restores the item.
                var displayService = this.application.Services.GetService<IGraphicsGenerator>();
                if (object.ReferenceEquals(null, displayService))
                {
                    throw new InvalidOperationException("Graphics generator is not registered.");
                }

                var displayModelManager = displayService.DisplayModelRepository;
                displayModel = displayModelManager.Load(this.displayModelFile.FullName);

                foreach (var mapNode in displayModel.Maps)
                {
                    this.maps.Add(new InsertableMapNode(mapNode));
                }

                this.isLoaded = true;
            }
            catch (DisplayModelException)
            {
                // Only DisplayModelException is turned into an error icon and a tooltip on the
                // item's StackPanel; isLoaded stays false.
                imageIcon.Source = DisplayModelImageResources.DisplayModelLoadError;
                var stackpanel = item.FindVisualDescendantByType<StackPanel>();
                stackpanel.ToolTip = string.Format(Resources.errorLoadingDisplayModel, this.displayModelFile.FullName);
            }
            finally
            {
                if (progressIndicator != null)
                {
                    progressIndicator.End();
                }

                nameTextBlock.Text = format;
                imageIcon.BeginAnimation(UIElement.OpacityProperty, null);
            }
        }

        public DisplayModelData(Autodesk.Map.IM.Forms.Application application, FileInfo dmFile)
        {
            // Both arguments are required; a null raises ArgumentNullException before any field is
            // set.
            if (application == null)
            {
                throw new ArgumentNullException("Argument 'application' of class Application class cannot be null or empty");
            }
            if (dmFile == null)
            {
                throw new ArgumentNullException("Argument 'dispalyModelPath' of class DisplayModelData class cannot be null or empty");
            }

            this.application = application;
            this.isLoaded = false;
            this.displayModelFile = dmFile;

            // A readable file gets one placeholder map from the factory, so the node has a child
            // before loading.
            if (this.displayModelFile.IsReadable())
            {
                this.maps = new ObservableCollection<InsertableMapNode>();
                this.NodeIcon = DisplayModelImageResources.DisplayModelIcon;
                this.ToolTip = this.displayModelFile.FullName;
                var mapNode = DisplayModelMapFactory.Create(this.application.Services.GetService<ISettings>());
                this.maps.Add(new InsertableMapNode(mapNode));
            }
            else
            {
                this.NodeIcon = DisplayModelImageResources.DisplayModelLoadError;
                this.ToolTip = string.Format(Resources.errorDisplayModelFileNotExists, this.displayModelFile.FullName);
            }
        }

        public string DisplayModelName
        {
            get
            {
                // The file is read only while it exists and no name is cached; a value from the
                // setter or from a previous read skips it.
                if (this.displayModelFile.Exists && string.IsNullOrEmpty(this.displayModelName))
                {
                    try
                    {
                        // DTDs are parsed, but with XmlResolver set to null no external resources
                        // are fetched.
                        var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
                        using (var reader = XmlReader.Create(this.displayModelFile.FullName, readerSettings))
                        {
                            var xmlDocument = XDocument.Load(reader);
                            // Expects DisplayModel as the root element, with a Name child whose
                            // text becomes the name.
                            var root = xmlDocument.Element("DisplayModel"); // Root node
                            var nameElement = root.Element("Name");
                            this.displayModelName = nameElement.Value;
                        }
                    }
                    catch (System.Xml.XmlException)
                    {
                        // Malformed XML falls back to the file name, including its extension.
                        this.displayModelName = this.displayModelFile.Name;
                    }
                }

                // Returns null when the file does not exist and no name was ever set.
                return this.displayModelName;
            }

            set
            {
                this.displayModelName = value;
            }
        }

        public ObservableCollection<InsertableMapNode> Maps
        {
            get
            {
                return this.maps;
            }
        }

        public bool DisplayModelFileExists
        {
            get
            {
                // Checked again on every access rather than cached.
                return this.displayModelFile.IsReadable();
            }
        }

        public FileInfo DisplayModelFile
        {
            get
            {
                return this.displayModelFile;
            }
        }

        public ImageSource NodeIcon { get; private set; }

        public string ToolTip { get; private set; }
    }
}
