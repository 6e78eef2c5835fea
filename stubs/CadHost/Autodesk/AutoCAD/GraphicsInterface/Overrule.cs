// Stand-in for the CAD host's overrule registry: overrules registered per runtime class, switched on and off together; the host asks them when it draws an entity.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract class Overrule : RXObject
    {
        private static readonly List<KeyValuePair<RXClass, Overrule>> registered = new List<KeyValuePair<RXClass, Overrule>>();

        /// <summary>Whether the registered overrules take part in drawing.</summary>
        public static bool Overruling { get; set; }

        /// <summary>The extended data application an object must carry for the overrule to apply; null for any.</summary>
        internal string XDataFilter { get; private set; }

        /// <summary>Whether the overrule itself decides (IsApplicable) which objects it applies to.</summary>
        internal bool CustomFilter { get; private set; }

        /// <summary>Registers the overrule for objects of the class and its subclasses; added last, or first when asked.</summary>
        public static void AddOverrule(RXClass targetClass, Overrule overrule, bool addAtLast)
        {
            lock (registered)
            {
                var entry = new KeyValuePair<RXClass, Overrule>(targetClass, overrule);
                if (addAtLast)
                    registered.Add(entry);
                else
                    registered.Insert(0, entry);
            }
        }

        public void SetXDataFilter(string applicationName)
        {
            XDataFilter = applicationName;
        }

        public void SetCustomFilter()
        {
            CustomFilter = true;
        }

        /// <summary>Whether the overrule applies to the object; the base applies to every object its filters let through.</summary>
        public virtual bool IsApplicable(RXObject overruledSubject)
        {
            return true;
        }

        /// <summary>The registered overrules that apply to the object while overruling is on, first registered first.</summary>
        internal static IList<Overrule> For(RXObject subject)
        {
            if (!Overruling)
                return new Overrule[0];
            lock (registered)
            {
                return registered.Where(e => e.Key.Type.IsInstanceOfType(subject) && e.Value.Applies(subject)).Select(e => e.Value).ToList();
            }
        }

        private bool Applies(RXObject subject)
        {
            if (XDataFilter != null)
            {
                var dbObject = subject as DatabaseServices.DBObject;
                if (dbObject == null || dbObject.GetXDataForApplication(XDataFilter) == null)
                    return false;
            }
            return !CustomFilter || IsApplicable(subject);
        }
    }
}
