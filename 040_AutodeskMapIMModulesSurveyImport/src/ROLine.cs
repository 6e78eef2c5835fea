using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// Base class for Leica construction layout "RO" file format.
    /// </summary>
    internal abstract class ROLine
    {
        /// <summary>
        /// Each line carries its own number so errors and messages can point to it.
        /// </summary>
        private int lineNumber;

        private string rawLine;

        private ROFile file;

        private event InsertMessageDelegate InsertMessageEvent;

        /// <summary>
        /// Flag to determine if this line is used for starting a new session
        /// </summary>
        protected bool isStationLine = false;

        /// <summary>
        /// Access the file containing this line.
        /// </summary>
        public ROFile File
        {
            get { return file; }
        }

        /// <summary>
        /// Get the line number of this instance
        /// </summary>
        public int LineNumber
        {
            get { return lineNumber; }
        }

        /// <summary>
        /// Fetch raw-data of this instance of this line
        /// </summary>
        public string Line
        {
            get { return rawLine; }
        }

        public bool IsStationLine
        {
            get { return isStationLine; }
        }

        /// <summary>
        /// Insert data to the database.
        /// </summary>
        public abstract void Insert();

        /// <summary>
        /// Method to parse information from a raw line -> Abstract.
        /// </summary>
        /// <returns>True on success</returns>
        public abstract bool Parse();

        /// <summary>
        /// With no handler attached the message is silently dropped; the constructor always
        /// attaches the plug-in handler.
        /// </summary>
        protected virtual void OnInsertMessage(string message, params string[] parameters)
        {
            InsertMessageEvent?.Invoke(message, parameters);
        }

        /// <summary>
        /// Constructor for ROLine.
        /// </summary>
        /// <param name="rawLine">Raw line not null and containing no line break.</param>
        /// <param name="lineNumber">Number of the line in the file</param>
        /// <param name="file">File containing this line.</param>
        protected ROLine([NotNull] string rawLine, int lineNumber, [NotNull] ROFile file)
        {
            this.rawLine = rawLine;
            this.lineNumber = lineNumber;
            this.file = file;

            // Every line reports through the plug-in, so each message counts toward its threshold
            // and may throw from within parsing or checking.
            InsertMessageEvent += File.Plugin.InsertMessage;
        }
    }
}
