// Stand-in for the CAD host's runtime class descriptor: names the managed type of a kind of object.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    public sealed class RXClass
    {
        internal RXClass(Type type)
        {
            Type = type;
        }

        /// <summary>The managed type the class stands for.</summary>
        public Type Type { get; }

        public string Name => Type.Name;
    }
}
