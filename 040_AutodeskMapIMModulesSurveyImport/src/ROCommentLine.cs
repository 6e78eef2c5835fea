namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// Class for reading comment lines of an RO file.
    /// </summary>
    internal class ROCommentLine : ROLine
    {
        /// <summary>
        /// Constructor for ROCommentLine
        /// </summary>
        /// <param name="rawline">Raw line</param>
        /// <param name="lineNumber">Number of line</param>
        /// <param name="file">File containing line</param>
        internal ROCommentLine(string rawline, int lineNumber, ROFile file)
            : base(rawline, lineNumber, file)
        {
        }

        /// <summary>
        /// Import comment to database if it is neccessary. (Methode has no effect !)
        /// </summary>
        public override void Insert()
        {
        }

        /// <summary>
        /// Parsing comment line (Methode has no effect !)
        /// </summary>
        /// <returns>Always true</returns>
        public override bool Parse()
        {
            // Returning true lets a caller treat comment lines like any parsed line without a
            // special case.
            return true;
        }
    }
}
