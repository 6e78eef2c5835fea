// Stand-in for the CAD host's multi-polygon (hatched loops): loops and pattern name held in memory.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class MPolygon : Entity
    {
        private readonly List<MPolygonLoop> loops = new List<MPolygonLoop>();

        public int NumMPolygonLoops => loops.Count;

        public string PatternName { get; private set; }

        public void AppendMPolygonLoop(MPolygonLoop loop, bool excludeCrossing, double tolerance)
        {
            loops.Add(loop);
        }

        public MPolygonLoop GetMPolygonLoopAt(int index) => loops[index];

        public void SetLoopDirection(int index, LoopDirection direction)
        {
        }

        public void SetPattern(HatchPatternType patternType, string patternName)
        {
            PatternName = patternName;
        }

        /// <summary>The host computes the hatch lines for display; nothing is drawn here.</summary>
        public void EvaluateHatch(bool underEstimateNumLines)
        {
        }
    }
}
