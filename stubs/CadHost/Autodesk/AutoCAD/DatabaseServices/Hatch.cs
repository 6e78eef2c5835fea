// Stand-in for the CAD host's hatch entity: a filled area bounded by loops of entities.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Hatch : Entity
    {
        /// <summary>The boundaries appended, each a list of the ids of the entities bounding it.</summary>
        public System.Collections.Generic.IList<ObjectIdCollection> Loops { get; } = new System.Collections.Generic.List<ObjectIdCollection>();

        public void SetHatchPattern(HatchPatternType patternType, string patternName)
        {
            PatternType = patternType;
            PatternName = patternName;
        }

        public HatchPatternType PatternType { get; private set; }

        public string PatternName { get; private set; }

        public void AppendLoop(HatchLoopTypes loopType, ObjectIdCollection dbObjIds)
        {
            Loops.Add(dbObjIds);
        }
    }
}
