// Stand-in for the framework's plug-in base: the lifecycle steps the framework start calls, each raising its event.
using System;

namespace Autodesk.Map.IM.Forms
{
    public abstract class PlugIn
    {
        public event EventHandler PreLoad;
        public event EventHandler Load;
        public event EventHandler InitComplete;
        public event EventHandler Unload;

        /// <summary>Whether the plug-in may run; a plug-in that needs a licence of its own overrides this.</summary>
        public virtual bool LicenseAvailable()
        {
            return true;
        }

        /// <summary>First step: before any plug-in of the same kind is loaded.</summary>
        public virtual void OnPreLoad(object sender, EventArgs e)
        {
            PreLoad?.Invoke(sender, e);
        }

        public virtual void OnLoad(object sender, EventArgs e)
        {
            Load?.Invoke(sender, e);
        }

        /// <summary>Last step of the start, after every plug-in of the same kind has loaded.</summary>
        public virtual void OnInitComplete(object sender, EventArgs e)
        {
            InitComplete?.Invoke(sender, e);
        }

        public virtual void OnUnload(object sender, EventArgs e)
        {
            Unload?.Invoke(sender, e);
        }
    }
}
