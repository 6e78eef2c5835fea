// Stand-in for the framework's document plug-in base: made for each opened document, which it adds menus and toolbar buttons to.
using System;
using Autodesk.Map.IM.Forms.Events;

namespace Autodesk.Map.IM.Forms
{
    public abstract class DocumentPlugIn : PlugIn
    {
        public event EventHandler<MenusEventArgs> InitMenus;
        public event EventHandler<ToolBarsEventArgs> InitToolBars;

        public Document Document { get; internal set; }

        public Application Application
        {
            get { return Document.Application; }
        }

        /// <summary>Whether the plug-in serves its document; one that does not is not loaded for it.</summary>
        public virtual bool IsPlugInAvailable
        {
            get { return true; }
        }

        public virtual void OnInitMenus(object sender, MenusEventArgs e)
        {
            InitMenus?.Invoke(sender, e);
        }

        public virtual void OnInitToolBars(object sender, ToolBarsEventArgs e)
        {
            InitToolBars?.Invoke(sender, e);
        }
    }
}
