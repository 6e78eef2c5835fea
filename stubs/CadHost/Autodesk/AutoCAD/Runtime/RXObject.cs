// Stand-in for the CAD host's runtime object base class.
namespace Autodesk.AutoCAD.Runtime
{
    public abstract class RXObject : DisposableWrapper
    {
        /// <summary>A copy of the object.</summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        private static readonly System.Collections.Generic.Dictionary<System.Type, RXClass> classes = new System.Collections.Generic.Dictionary<System.Type, RXClass>();

        /// <summary>The runtime class of the managed type, one instance per type.</summary>
        public static RXClass GetClass(System.Type type)
        {
            lock (classes)
            {
                RXClass rxClass;
                if (!classes.TryGetValue(type, out rxClass))
                    classes.Add(type, rxClass = new RXClass());
                return rxClass;
            }
        }
    }
}
