// Stand-in for the CAD host's database save event data.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DatabaseIOEventArgs : EventArgs
    {
    }
}
