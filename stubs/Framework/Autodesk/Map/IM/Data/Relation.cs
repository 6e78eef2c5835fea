// Stand-in for the framework's relation between two feature classes: a child class points to its parent through a column.
namespace Autodesk.Map.IM.Data
{
    public class Relation
    {
        public Relation(FeatureClass parentFeatureClass, FeatureClass childFeatureClass, string childColumnName)
        {
            ParentFeatureClass = parentFeatureClass;
            ChildFeatureClass = childFeatureClass;
            ChildColumnName = childColumnName;
        }

        public FeatureClass ParentFeatureClass { get; }

        public FeatureClass ChildFeatureClass { get; }

        /// <summary>The child's column holding the parent's feature id.</summary>
        public string ChildColumnName { get; }

        public bool Active { get; set; } = true;
    }
}
