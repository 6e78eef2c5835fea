// Stand-in for the feature data objects API's ClassCollection: the classes of a schema, found by index or name.
namespace OSGeo.FDO.Schema
{
    public class ClassCollection : System.Collections.ObjectModel.Collection<ClassDefinition>
    {
        private readonly FeatureSchema owner;

        internal ClassCollection(FeatureSchema owner)
        {
            this.owner = owner;
        }

        /// <summary>The class of the name, or null.</summary>
        public ClassDefinition this[string name]
        {
            get
            {
                foreach (ClassDefinition definition in this)
                    if (definition.Name == name)
                        return definition;
                return null;
            }
        }

        /// <summary>A class added to a schema's collection belongs to that schema, unless it already belongs to one.</summary>
        protected override void InsertItem(int index, ClassDefinition item)
        {
            if (owner != null && item != null && item.Parent == null)
                item.Parent = owner;
            base.InsertItem(index, item);
        }
    }
}
