// Stand-in for the CAD host's hatch: a pattern filling boundary loops given by the ids of closed curves.
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Hatch : Entity
    {
        private readonly List<KeyValuePair<HatchLoopTypes, ObjectIdCollection>> loops = new List<KeyValuePair<HatchLoopTypes, ObjectIdCollection>>();

        public double PatternScale { get; set; } = 1.0;

        public double PatternSpace { get; set; } = 1.0;

        public string PatternName { get; private set; }

        public int NumberOfLoops => loops.Count;

        public HatchLoopTypes LoopTypeAt(int index) => loops[index].Key;

        /// <exception cref="Exception">The name is empty.</exception>
        public void SetHatchPattern(HatchPatternType patternType, string patternName)
        {
            if (string.IsNullOrEmpty(patternName))
                throw new Exception(ErrorStatus.InvalidInput, "eInvalidInput");
            PatternName = patternName;
        }

        public void AppendLoop(HatchLoopTypes loopType, ObjectIdCollection boundaryIds)
        {
            var ids = new ObjectIdCollection();
            foreach (ObjectId id in boundaryIds)
                ids.Add(id);
            loops.Add(new KeyValuePair<HatchLoopTypes, ObjectIdCollection>(loopType, ids));
        }

        /// <summary>Checks the loops: each boundary must be a polyline of at least three vertices, an area.</summary>
        /// <exception cref="Exception">There is no loop, or a boundary encloses no area.</exception>
        public void EvaluateHatch(bool underEstimateNumLines)
        {
            if (loops.Count == 0)
                throw new Exception(ErrorStatus.InvalidInput, "eInvalidInput: the hatch has no boundary");
            foreach (KeyValuePair<HatchLoopTypes, ObjectIdCollection> loop in loops)
                foreach (ObjectId id in loop.Value)
                {
                    var boundary = id.GetObject(OpenMode.ForRead) as Polyline;
                    if (boundary == null || boundary.NumberOfVertices < 3)
                        throw new Exception(ErrorStatus.InvalidInput, "eInvalidInput: a boundary encloses no area");
                }
        }
    }
}
