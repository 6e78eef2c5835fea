/*
 * Declares a viewport event handler delegate marked obsolete as an error, so any use fails to
 * compile.
 */
using System;
using Autodesk.Map.IM.MapUI.Events;

namespace Autodesk.Map.IM.MapUI.Events
{
    [System.Obsolete("Not used anymore", true)]
    public delegate void ViewportEventHandler(object sender, ViewportEventArgs e);
}
