// Stand-in for the CAD host's multi-polygon (hatched loops): loops, directions and pattern held in memory.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class MPolygon : Entity
    {
        private readonly List<MPolygonLoop> loops = new List<MPolygonLoop>();
        private readonly Dictionary<int, LoopDirection> directions = new Dictionary<int, LoopDirection>();

        public int NumMPolygonLoops => loops.Count;

        public HatchPatternType PatternType { get; private set; }

        public string PatternName { get; private set; }

        public void AppendMPolygonLoop(MPolygonLoop loop, bool excludeCrossing, double tolerance)
        {
            loops.Add(loop);
        }

        public MPolygonLoop GetMPolygonLoopAt(int index) => loops[index];

        public void SetLoopDirection(int index, LoopDirection direction)
        {
            directions[index] = direction;
        }

        public void SetPattern(HatchPatternType patternType, string patternName)
        {
            PatternType = patternType;
            PatternName = patternName;
        }

        /// <summary>The host computes the hatch lines for display; nothing is drawn here.</summary>
        public void EvaluateHatch(bool underEstimateNumLines)
        {
        }
    }
}
