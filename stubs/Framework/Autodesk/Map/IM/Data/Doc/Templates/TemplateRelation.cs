// Stand-in for the framework's template relation: a relation (by id) a feature template fills.
namespace Autodesk.Map.IM.Data.Doc.Templates
{
    public class TemplateRelation
    {
        public TemplateRelation(long relationId)
        {
            RelationID = relationId;
        }

        public long RelationID { get; }
    }
}
