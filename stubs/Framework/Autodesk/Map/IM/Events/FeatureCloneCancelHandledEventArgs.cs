// Stand-in for the framework's event data before features are cloned: a handler may cancel the cloning or handle it.
namespace Autodesk.Map.IM.Events
{
    public class FeatureCloneCancelHandledEventArgs : FeatureCloneEventArgs
    {
        public bool Cancel { get; set; }

        public bool Handled { get; set; }
    }
}
