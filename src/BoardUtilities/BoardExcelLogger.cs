using System.Diagnostics;

namespace BoardUtilities
{
    /// <summary>
    /// The trace of the Excel integration, written to the trace listeners.
    /// </summary>
    public static class BoardExcelLogger
    {
        public static void WriteTraceInfo(string message)
        {
            Trace.WriteLine(message, "BoardExcel");
        }

        public static void WriteTraceInfo(string message, object value)
        {
            Trace.WriteLine(string.Format("{0}: {1}", message, value), "BoardExcel");
        }
    }
}
