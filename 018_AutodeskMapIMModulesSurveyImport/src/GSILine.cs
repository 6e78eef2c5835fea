using System.Collections.Generic;

namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// One line of a GSI file, cut into its words. A measurement line starts with word 11 (point
    /// number), a code block line with word 41. Lines starting with "." and blank lines are
    /// comments.
    /// </summary>
    public class GSILine
    {
        private const int PointNumberWordIndex = 11;
        private const int CodeBlockWordIndex = 41;

        private readonly Dictionary<int, string> wiElements = new Dictionary<int, string>();

        /// <param name="line">The text of the line.</param>
        /// <param name="type">The GSI type of the file; Unknown lets the line tell it ('*' = GSI16).</param>
        /// <param name="lineNumber">The line's number in the file.</param>
        public GSILine(string line, GSIType type, int lineNumber)
        {
            LineNumber = lineNumber;
            string text = line.Trim();
            if (text.Length == 0 || text.StartsWith("."))
            {
                IsComment = true;
                return;
            }

            bool gsi16 = text.StartsWith("*");
            if (gsi16)
            {
                text = text.Substring(1);
            }

            GSIType = type != GSIType.Unknown ? type : (gsi16 ? GSIType.GSI16 : GSIType.GSI8);
            int wordLength = GSIType == GSIType.GSI16 ? GSIConstants.wordLengthGSI16 : GSIConstants.wordLengthGSI8;

            // Every word keeps its trailing blank; the last one is padded when the line ends early.
            for (int start = 0; start < text.Length; start += wordLength)
            {
                string word = text.Substring(start, System.Math.Min(wordLength, text.Length - start)).PadRight(wordLength);
                int wordIndex;
                if (word.Length >= 2 && int.TryParse(word.Substring(0, 2), out wordIndex))
                {
                    if (start == 0)
                    {
                        IsMeasure = wordIndex == PointNumberWordIndex;
                        IsCodeBlock = wordIndex == CodeBlockWordIndex;
                    }

                    wiElements[wordIndex] = word;
                }
            }
        }

        public int LineNumber { get; private set; }

        public GSIType GSIType { get; private set; }

        public bool IsComment { get; private set; }

        public bool IsMeasure { get; private set; }

        public bool IsCodeBlock { get; private set; }

        /// <summary>
        /// The words keyed by their word index.
        /// </summary>
        public Dictionary<int, string> WiElements
        {
            get { return wiElements; }
        }
    }
}
