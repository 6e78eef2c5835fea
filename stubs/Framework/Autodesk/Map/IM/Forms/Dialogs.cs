// Stand-in for the framework's form dialogs of a document: one dialog per feature class, made on first use.
using System.Collections.Generic;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Forms
{
    public class Dialogs
    {
        private readonly Document document;

        private readonly Dictionary<string, Dialog> dialogs = new Dictionary<string, Dialog>();

        internal Dialogs(Document document)
        {
            this.document = document;
        }

        /// <summary>Raised when a dialog of the document has been made.</summary>
        public event System.EventHandler<Events.DialogInitializedEventArgs> DialogInitialized;

        /// <summary>The dialog of the feature class; made (and added to the application's dialogs) on first use.</summary>
        public Dialog Item(FeatureClass featureClass)
        {
            Dialog dialog;
            if (!dialogs.TryGetValue(featureClass.Name, out dialog))
            {
                dialog = new Dialog(featureClass);
                dialogs.Add(featureClass.Name, dialog);
                document.Application.Dialogs.Add(dialog);
                DialogInitialized?.Invoke(this, new Events.DialogInitializedEventArgs(dialog));
            }

            return dialog;
        }

        /// <summary>The dialog of the document's feature class of that name; null when the document has no such class.</summary>
        public Dialog Item(string featureClassName)
        {
            FeatureClass featureClass = document.Connection.FeatureClasses[featureClassName];
            return featureClass == null ? null : Item(featureClass);
        }
    }
}
