// Stand-in for the CAD host's error when a customization file exists but cannot be read.
using System;

namespace Autodesk.AutoCAD.Customization
{
    public class FileOpenException : Exception
    {
        public FileOpenException(string fileName, Exception inner) : base("Cannot open " + fileName, inner) { }
    }
}
