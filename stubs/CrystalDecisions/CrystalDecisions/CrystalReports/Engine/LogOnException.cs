// Stand-in for the report engine's log-on failure.
using System;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class LogOnException : Exception
    {
        public LogOnException(string message)
            : base(message)
        {
        }
    }
}
