// Stand-in for the map server's property collection.
using System;
using System.Collections.ObjectModel;

namespace OSGeo.MapGuide
{
    public class MgPropertyCollection : Collection<MgProperty>
    {
        /// <summary>The position of the property of that name (any case), or -1.</summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (string.Equals(this[i].GetName(), name, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        public MgProperty GetItem(int index) => this[index];

        /// <summary>Puts the property in place of the one at the position.</summary>
        public new void SetItem(int index, MgProperty property) => this[index] = property;
    }
}
