// Stand-in for the framework's form dialog of an application: visible or closed, in its own window frame.
namespace Autodesk.Map.IM.Forms
{
    public class Dialog
    {
        public bool Visible { get; set; } = true;

        public Desktop.DialogDesktop Desktop { get; } = new Desktop.DialogDesktop();

        /// <summary>The dialog's toolbar.</summary>
        public ToolBar ToolBar { get; } = new ToolBar();

        /// <summary>The dialog's context menu.</summary>
        public Menu ContextMenu { get; } = new Menu();

        public Dialog()
        {
        }

        internal Dialog(Data.FeatureClass featureClass)
        {
            FeatureClass = featureClass;
            Visible = false;
        }

        /// <summary>The feature class the dialog edits; null for a dialog of no class.</summary>
        public Data.FeatureClass FeatureClass { get; }

        /// <summary>The ids of the features the dialog shows; none until opened on features.</summary>
        public long[] Fids { get; set; } = new long[0];

        /// <summary>The condition on the class's records that the dialog shows; null shows all.</summary>
        public string Filter { get; set; }

        /// <summary>Shows the dialog.</summary>
        public void Show()
        {
            Visible = true;
        }

        public void Close()
        {
            Visible = false;
        }
    }
}
