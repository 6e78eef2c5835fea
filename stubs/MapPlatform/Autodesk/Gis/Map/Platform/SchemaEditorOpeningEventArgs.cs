// Stand-in for the map platform's event data before the schema editor opens on a feature source: a handler may handle the request (open its own editor) or cancel it with a message.
using System;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class SchemaEditorOpeningEventArgs : EventArgs
    {
        private readonly MgResourceIdentifier featureSourceId;

        public SchemaEditorOpeningEventArgs(MgResourceIdentifier featureSourceId)
        {
            this.featureSourceId = featureSourceId;
        }

        public MgResourceIdentifier GetFeatureSourceId() => featureSourceId;

        public bool Handled { get; private set; }

        public bool Canceled { get; private set; }

        /// <summary>Why the editor was refused; null unless cancelled.</summary>
        public string CancelMessage { get; private set; }

        public void SetHandled()
        {
            Handled = true;
        }

        public void SetCanceled(string message)
        {
            Canceled = true;
            CancelMessage = message;
        }
    }
}
