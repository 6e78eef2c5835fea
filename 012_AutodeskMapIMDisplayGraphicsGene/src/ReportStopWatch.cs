/*
 * Times an operation when the Timing setting is on and reports the elapsed seconds through the
 * document manager. The clock starts in the constructor. Stop halts it and writes the message, the
 * seconds and a localized unit word, each report wrapped in newlines. When timing is off no
 * stopwatch exists, and Stop does nothing.
 */
using System;
using System.Diagnostics;

using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;
using Autodesk.Map.IM.Display.Settings;


namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    class ReportStopWatch
    {
        private readonly IDocumentManager documentManager;
        private readonly Stopwatch stopWatch;

        public ReportStopWatch(ISettings settings, IDocumentManager documentManager)
        {
            this.documentManager = documentManager;

            if (settings.Timing)
            {
                this.stopWatch = new Stopwatch();
                this.stopWatch.Start();
            }
        }

        public void Stop(string message)
        {
            if (this.stopWatch != null)
            {
                this.stopWatch.Stop();
                this.documentManager.WriteMessage(String.Format("\n" + message + this.stopWatch.Elapsed.TotalSeconds.ToString() + " " + Resources.TimingSeconds + "\n"));
            }
        }
    }
}
