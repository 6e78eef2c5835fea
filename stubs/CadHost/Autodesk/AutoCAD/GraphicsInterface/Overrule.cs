// Stand-in for the CAD host's overrule registry: overrules are registered per runtime class and switched on and off together; the console host draws nothing, so it never asks them.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract class Overrule : RXObject
    {
        /// <summary>Whether the registered overrules take part in drawing.</summary>
        public static bool Overruling { get; set; }

        /// <summary>Registers the overrule for objects of the class and its subclasses; added last, or first when asked.</summary>
        public static void AddOverrule(RXClass targetClass, Overrule overrule, bool addAtLast)
        {
        }

        public void SetXDataFilter(string applicationName)
        {
        }

        public void SetCustomFilter()
        {
        }

        /// <summary>Whether the overrule applies to the object; the base applies to every object its filters let through.</summary>
        public virtual bool IsApplicable(RXObject overruledSubject)
        {
            return true;
        }
    }
}
