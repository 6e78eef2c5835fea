// Stand-in for the CAD host's status-bar progress meter: the console host shows the task's name and counts the steps.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    public class ProgressMeter : IDisposable
    {
        public int Position { get; private set; }

        public void SetLimit(int max)
        {
        }

        public void Start(string displayString)
        {
            Position = 0;
            global::CadHost.Host.Out.Write("\n" + displayString);
        }

        public void MeterProgress() => Position++;

        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }
}
