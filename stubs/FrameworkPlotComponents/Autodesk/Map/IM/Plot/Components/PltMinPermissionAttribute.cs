// Stand-in for the plot components' permission a command needs on the plot tables (PLT_PLOT), and whether its button stays visible without it.
using System;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Plot.Components
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PltMinPermissionAttribute : System.Attribute
    {
        public PltMinPermissionAttribute(PrivilegeType privilege, bool setVisible)
        {
            Privilege = privilege;
            SetVisible = setVisible;
        }

        public PrivilegeType Privilege { get; }

        /// <summary>Whether the command's button is shown (disabled) to users without the permission.</summary>
        public bool SetVisible { get; }
    }
}
