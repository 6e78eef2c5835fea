using System;

namespace Autodesk.Map.IM.GwsInterface
{
    /// <summary>
    /// Writes timing and status messages to the AutoCAD command line and to an optional report,
    /// measuring from construction to Stop.
    /// </summary>
    internal class GwsDiagnosticInfoWriter
    {
        IGwsReport _report;
        bool _consoleOutput;
        System.DateTime _start;

        public GwsDiagnosticInfoWriter(IGwsReport report, bool consoleOutput)
        {
            _report = report;

            _consoleOutput = consoleOutput;

            _start = System.DateTime.Now;
        }

        /// <summary>
        /// Constructor that specifies to the console output as well as a message to output at the begining of the count.
        /// </summary>
        /// <param name="consoleOutput"></param>
        /// <param name="message"></param>
        public GwsDiagnosticInfoWriter (bool consoleOutput, string message)
        {
            _consoleOutput = consoleOutput;

            // The message is written before the start time is taken, so the console write is not
            // counted in the elapsed time.
            WriteMessage( message + "... " );

            _start = System.DateTime.Now;
        }

        /// <summary>
        /// Constructor that specifies to the console output as well as a message to output at the begining of the count.
        /// </summary>
        /// <param name="report"></param>
        /// <param name="consoleOutput"></param>
        /// <param name="message"></param>
        public GwsDiagnosticInfoWriter (IGwsReport report, bool consoleOutput, string message)
        {
            _report = report;

            _consoleOutput = consoleOutput;

            WriteMessage( message + "... " );

            _start = System.DateTime.Now;
        }

        public void Stop (string message)
        {
            double secs;
            // Uses local wall-clock time, so a clock change between start and stop skews the
            // result; 2.5 seconds prints as "message 2.50" plus the localized seconds suffix.
            System.TimeSpan elapsedTime = System.DateTime.Now - _start;
            secs = elapsedTime.TotalSeconds;

            WriteMessage( String.Format("{0} {1:F}{2}", message, secs, UIRes.ResourceMgr.Instance.GetString("AbbreviationForSeconds")) );
        }

        public int ProgressPercentage
        {
            set
            {
                // Without a report, progress updates are silently dropped.
                if ( _report != null )
                {
                    _report.UpdateProgressPercentage( value );
                }
            }
        }

        /// <summary>
        /// Writes a message to the standard AutoCAD console.
        /// </summary>
        /// <param name="message"></param>
        private void WriteMessage ( string message )
        {
            if (_consoleOutput)
            {
                // With no active document, console output is skipped but the report still receives
                // the message.
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                if (doc != null)
                {
                    string newline = "\n";

                    doc.Editor.WriteMessage( newline + message + newline );
                }
            }

            if ( _report != null )
            {
                _report.StatusMessage( message );
            }
        }
    }
}
