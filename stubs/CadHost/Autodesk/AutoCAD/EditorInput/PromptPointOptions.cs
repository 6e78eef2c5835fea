// Stand-in for the CAD host's point prompt options: the message, keywords the answer may name instead of a point, a base point.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptPointOptions
    {
        public PromptPointOptions(string message)
        {
            Message = message;
        }

        /// <summary>A message with an [A/B] list of local keywords, and the global names of the keywords (space-separated).</summary>
        public PromptPointOptions(string messageAndKeywords, string globalKeywords)
            : this(messageAndKeywords)
        {
            Keywords.AddFromMessage(messageAndKeywords, globalKeywords);
        }

        public string Message { get; set; }

        public KeywordCollection Keywords { get; } = new KeywordCollection();

        /// <summary>The point a rubber band line starts at; the console shows none.</summary>
        public bool UseBasePoint { get; set; }

        public Point3d BasePoint { get; set; }

        public bool AllowNone { get; set; }
    }
}
