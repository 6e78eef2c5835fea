// Stand-in for the framework's document fly-in base: a panel of a document's desktop, made by the framework start for each opened document; its lifecycle steps are raised in the order the start runs them (PreLoad, InitComplete, Unload).
using System;

namespace Autodesk.Map.IM.Forms.Desktop
{
    public class DocumentFlyIn : FlyIn
    {
        /// <summary>Raised first, before the fly-in's document has loaded its plug-ins' fly-ins.</summary>
        public event EventHandler PreLoad;

        /// <summary>The document the fly-in belongs to.</summary>
        public Document Document { get; internal set; }

        public Application Application => Document?.Application;

        /// <summary>Whether the fly-in can serve its document; one that can not stays inert.</summary>
        public virtual bool IsAvailable => Document != null;

        /// <summary>Whether the fly-in takes the whole desktop while it is shown.</summary>
        protected virtual bool InExclusiveMode => false;

        public bool AllwaysOnTop { get; set; }

        /// <summary>Whether the fly-in fills its desktop area.</summary>
        public bool Fill { get; set; }

        public virtual void OnPreLoad(object sender, EventArgs e)
        {
            PreLoad?.Invoke(sender, e);
        }

        /// <summary>Last step of the start, after every fly-in of the document was made.</summary>
        public virtual void OnFlyInInitComplete(object sender, EventArgs e)
        {
        }

        /// <summary>Called when the document closes.</summary>
        public virtual void OnUnload(object sender, EventArgs e)
        {
        }

        public virtual DocumentFlyInCategory Category() => DocumentFlyInCategory.Documents;

        /// <summary>The name of the fly-in's picture; none by default.</summary>
        public virtual string PictureFile() => null;
    }
}
