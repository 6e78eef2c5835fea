// Stand-in for the framework's docked dialog frames of the application's desktop.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Forms.Desktop
{
    public class DockInCollection
    {
        readonly List<DialogDesktop> dockedIn = new List<DialogDesktop>();

        public int Count => dockedIn.Count;

        public void DockIn(DialogDesktop desktop)
        {
            if (!dockedIn.Contains(desktop)) dockedIn.Add(desktop);
            desktop.IsDockedIn = true;
        }

        public void DockOutAll()
        {
            dockedIn.ForEach(d => d.IsDockedIn = false);
            dockedIn.Clear();
        }
    }
}
