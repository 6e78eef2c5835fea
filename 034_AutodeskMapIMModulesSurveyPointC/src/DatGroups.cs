namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;
    using System.Collections.Generic;

    /// <summary>The observation groups of a project, by key.</summary>
    public class DatGroups
    {
        private readonly Dictionary<GroupKey, DatGroup> groups = new Dictionary<GroupKey, DatGroup>();

        /// <summary>Gets the group with the key, or null when the project has none.</summary>
        public DatGroup this[GroupKey key]
        {
            get
            {
                DatGroup group;
                return key != null && groups.TryGetValue(key, out group) ? group : null;
            }
        }

        public int Count
        {
            get { return groups.Count; }
        }

        public ICollection<DatGroup> Values
        {
            get { return groups.Values; }
        }

        public void Add(DatGroup group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }
            groups.Add(group.ID, group);
        }
    }
}
