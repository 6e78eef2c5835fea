namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// Name and message formats of the performance log: each timed operation writes a begin entry (its id and
    /// what it does), the feature ids it handles and an end entry with the same id.
    /// </summary>
    internal static class PerformanceStrings
    {
        /// <summary>The logger the timings go to; they are written only while it logs at debug level.</summary>
        public const string PerformanceLoggerName = "Performance";

        /// <summary>{0}: operation id, {1}: what the operation does.</summary>
        public const string BeginOperation = "Begin {0}: {1}";

        /// <summary>{0}: operation id.</summary>
        public const string EndOperation = "End {0}";

        /// <summary>{0}: the feature id(s) the operation handles.</summary>
        public const string IDArray = "FID {0}";

        /// <summary>{0}: the stack trace of the operation's start.</summary>
        public const string StackTraceOutput = "Stack trace: {0}";

        /// <summary>Whether a begin entry is followed by the stack trace of its caller.</summary>
        public static bool LogStackTrace { get; set; }
    }
}
